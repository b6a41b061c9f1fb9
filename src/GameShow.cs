/*
 * Shows a second board: GameStart builds one hidden label per cell, Synchronous copies a received
 * grid of values into the labels and shows only non-zero cells, and GameReset hides them all.
 * GameStart must run first, since it sets Main, whose ColorList colours every cell.
 */
using UnityEngine;

public class GameShow : MonoBehaviour
{
	
	int[][] GameNumber = new int[][]{new int[5],new int[5],new int[5],new int[5],new int[5]};
	CubeMain[][] GameItem = new CubeMain[][]{new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5]};

	public GameObject GameScreen_My;
	public dfPanel GamePanle_My;
	public GameObject Item;
	GameMain Main;

	public void GameStart(int [] _GameSize){
		Main = gameObject.GetComponent<GameMain>();
		for (int i=0; i<_GameSize[0]; i++) {
			for (int j=0; j<_GameSize[1]; j++) {
				GameObject go = GamePanle_My.AddPrefab(Item).gameObject;
				CubeMain cm = go.GetComponent<CubeMain>();
				go.GetComponent<dfLabel>().IsVisible = false;
				GameNumber[i][j] = 0;
				GameItem[i][j] = cm;
				GameItem[i][j].gameObject.transform.localRotation = Quaternion.identity;
				GameItem[i][j].CubeLabel.RelativePosition = new Vector3((i*115)+10,(j*115)+10);
				GameItem[i][j].CubeLabel.Text = GameNumber[i][j].ToString();				
				// ColorList must hold key 0, because every cell starts with the text "0".
				GameItem[i][j].CubeLabel.BackgroundColor = Main.ColorList[(int.Parse(GameItem[i][j].CubeLabel.Text))];
				GameItem[i][j].CubeLabel.Opacity =1;
				go.SetActive(true);
			}
		}
	}

	public void Synchronous(int[][] _GameNumber){
		// The caller's array is kept by reference, not copied.
		GameNumber = _GameNumber;
		// The bounds are each length minus one, so 5-by-5 input updates indexes 0 to 3 only.
		int GameWidth = _GameNumber.Length-1;
		int GameHeight = _GameNumber[0].Length-1;
		for (int i=0; i<GameWidth ; i++) {
			for (int j=0; j<GameHeight; j++) {
				GameItem[i][j].CubeLabel.Text = GameNumber[i][j].ToString();

				GameItem [i][j].CubeLabel.BackgroundColor = Main.ColorList[(int.Parse(GameItem[i][j].CubeLabel.Text))];
				if(GameNumber[i][j] > 0){
					GameItem[i][j].GetComponent<dfLabel>().IsVisible = true;
				} else {
					GameItem[i][j].GetComponent<dfLabel>().IsVisible = false;
				}
			}
		}
	}
	public void GameReset(){
		foreach(CubeMain[] cm in GameItem){
			foreach(CubeMain c in cm){
				if(c != null){
					c.CubeLabel.IsVisible =false;
				}
			}
		}
	}
}
