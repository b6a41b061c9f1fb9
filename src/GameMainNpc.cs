/*
 * Runs a computer-played 4-by-4 sliding-number board. Each frame, NpcMoveCube tries one move, and
 * any move that shifts a tile spawns one new tile through RandCube. GameNumber holds the values by
 * [x][y], with 0 meaning empty, and GameItem holds the matching CubeMain views. ReplaceItem is the
 * only place that moves or merges, so it keeps the two grids in step. Start copies the colour and
 * font tables from GameMain before placing the first two tiles, and every label is positioned on a
 * 115-pixel grid.
 */
using UnityEngine;

public class GameMainNpc : MonoBehaviour
{
	/// <summary>
	/// New tile values are drawn from this list; both entries are 2, so every spawned tile is 2.
	/// </summary>
	int[] firstNumberList = new int[]{2,2};
	/// <summary>
	/// The arrays are 5 by 5, but GameSize limits play to indexes 0 to 3.
	/// </summary>
	int[][] GameNumber = new int[][]{new int[5],new int[5],new int[5],new int[5],new int[5]};
	CubeMain[][] GameItem = new CubeMain[][]{new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5]};

	public GameMain Main;
	public GameObject GameScreen_My;
	public dfPanel GamePanle_My;
	public GameObject Item;
	bool CreateCube;
	int[] GameSize = new int[]{4,4};
	float[] FontSize;
	public System.Collections.Generic.Dictionary<int, Color> ColorList;	
	/// <summary>
	/// Chooses which move NpcMoveCube tries first: 0 is left, 1 right, 2 up and 3 down.
	/// </summary>
	int AINextNumber;

	// Use this for initialization
	void Start () {
		// GameStart indexes these tables at once, so they must already be filled when this Start
		// runs.
		ColorList = Main.ColorList;
		FontSize = Main.FontSize;
		GameStart ();
		AINextNumber = 0;
	}
	
	// Update is called once per frame
	void Update () {
		NpcMoveCube ();
	}
	
	#region GameRule 
	#region First
	void GameStart(){
		RandCube (2);
	}
	#endregion
	
	#region CreateItem
	void RandCube(int _Number){
		// Clearing CreateCube here matters to NpcMoveCube's recursion: once an inner call succeeds
		// and spawns, the outer calls see false and do not spawn again.
		CreateCube = false;
		for (int i=0; i<_Number; i++) {
			int[] GamePoint = GetPoint();
			if(GamePoint != null){
				GameObject go = GamePanle_My.AddPrefab(Item).gameObject;
				CubeMain cm = go.GetComponent<CubeMain>();
				GameNumber[GamePoint[0]][GamePoint[1]] = firstNumberList[Random.Range(0,firstNumberList.Length)];
				GameItem[GamePoint[0]][GamePoint[1]] = cm;
				GameItem[GamePoint[0]][GamePoint[1]].gameObject.transform.localRotation = Quaternion.identity;
				// Cell (2,1) lands at (240,125): 115 pixels per cell plus a 10-pixel margin.
				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.RelativePosition = new Vector3((GamePoint[0]*115)+10,(GamePoint[1]*115)+10);
				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.Text = GameNumber[GamePoint[0]][GamePoint[1]].ToString();
				// The digit count minus one selects the font size, e.g. "128" uses FontSize[2].
				// FontSize needs an entry for every digit length the board reaches.
				int fontType = GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.Text.Length-1;			
				if(GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.TextScale != FontSize[fontType]){
					GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.TextScale = FontSize[fontType];
				}
				// Colour is keyed on the tile's value, as GameMain keys ColorList.
				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.BackgroundColor = ColorList[GameNumber[GamePoint[0]][GamePoint[1]]];
				go.SetActive(true);
			}
		}
	}

	#region GetPoint
	/// <summary>
	/// Makes three random picks first, then scans x then y for the first empty cell. It returns
	/// null when the board is full, and RandCube then places nothing.
	/// </summary>
	int[] GetPoint(){
		for (int i = 0; i <3; i++) {
			int[] GamePoint = new int[]{ Random.Range(0,GameSize[0]) , Random.Range(0,GameSize[1])};
			if (GameNumber [GamePoint[0]][GamePoint[1]] == 0) {
				return GamePoint;
			}
		}
		for(int i=0;i<GameSize[0];i++){
			for(int j=0;j<GameSize[1];j++){
				if(GameNumber[i][j] == 0){
					int[] GamePoint = new int[]{ i ,j };
					return GamePoint;
				}
			}
		}
		return null;
	}
	#endregion
	#endregion
	
	#region MoveCube
	void NpcMoveCube(){
		// On a failed move, the fallback order is left, up, right, down, and each failure recurses
		// with the next direction.
		switch (AINextNumber) {
			case 0: 
			{
				CreateCube = MoveL ();
				break;
			}
			case 1: 
			{
				CreateCube = MoveR ();
				break;
			}
			case 2: 
			{
				CreateCube = MoveU ();
				break;
			}
			case 3: 
			{
				CreateCube = MoveD ();
				break;
			}
		}	
		// If down also fails, AINextNumber stays 3, and later frames try only down until it moves
		// a tile.
		if (!CreateCube) {
			if(AINextNumber == 0){
					AINextNumber = 2;
					NpcMoveCube();
			} else if(AINextNumber == 2){
					AINextNumber = 1;
					NpcMoveCube();
			} else if(AINextNumber == 1){
					AINextNumber = 3;
					NpcMoveCube();
			}
		}else {
			// A success resets the order, so the next frame starts with left again.
			AINextNumber = 0;
		}
		if (CreateCube) {
				RandCube(1);
		}

	}
	
	#region Move Point

	bool MoveL(){
		bool GetMove = false;	
		for(int GameY = 0;GameY < GameSize[1];GameY++){
			int NextPoint = 0;
			for(int GameX = 0; GameX < GameSize[0]; GameX++){
				if( GameNumber[GameX][GameY] > 0){
					// NextPoint is the packing slot. It advances past a different non-zero value,
					// so an empty or equal slot receives the tile, and after a merge, so a merged
					// tile does not merge again in the same pass: row 2,2,4 becomes 4,4,0.
					if(GameNumber[NextPoint][GameY] != GameNumber[GameX][GameY] && GameNumber[NextPoint][GameY] != 0)
					{
						NextPoint++;
					}
					if(NextPoint != GameX){
						bool Merge = GameNumber[NextPoint][GameY] > 0;
						ReplaceItem(GameX,GameY,NextPoint,GameY);
						GetMove = true;
						if(Merge){
							NextPoint++;
						}
					}
				}
			}
		}
		return GetMove;
	}
	/// <summary>
	/// Mirrors MoveL: NextPoint starts at the right edge and steps down, so tiles pack toward x =
	/// 3.
	/// </summary>
	bool MoveR(){
		bool GetMove = false;	
		for(int GameY = 0;GameY < GameSize[1];GameY++){
			int NextPoint = GameSize[0]-1;
			for(int GameX = GameSize[0]-1; GameX >=0 ; GameX--){
				if( GameNumber[GameX][GameY] > 0){
					if(GameNumber[NextPoint][GameY] != GameNumber[GameX][GameY] && GameNumber[NextPoint][GameY] != 0)
					{
						NextPoint--;
					}
					if(NextPoint != GameX){
						bool Merge = GameNumber[NextPoint][GameY] > 0;
						ReplaceItem(GameX,GameY,NextPoint,GameY);
						GetMove = true;
						if(Merge){
							NextPoint--;
						}
					}
				}
			}
		}		
		return GetMove;
	}
	/// <summary>
	/// Here GameY names the column x and GameX walks y from 0, so tiles pack toward y = 0.
	/// </summary>
	bool MoveU(){
		bool GetMove = false;	
		for(int GameY = 0; GameY < GameSize[1];GameY++){
			int NextPoint = 0;
			for(int GameX = 0;GameX < GameSize[0];GameX++){
				if( GameNumber[GameY][GameX] > 0){
					if(GameNumber[GameY][NextPoint] != GameNumber[GameY][GameX] && GameNumber[GameY][NextPoint] != 0)
					{
						NextPoint++;
					}
					if(NextPoint != GameX){
						bool Merge = GameNumber[GameY][NextPoint] > 0;
						ReplaceItem(GameY,GameX,GameY,NextPoint);
						GetMove = true;
						if(Merge){
							NextPoint++;
						}
					}
				}
			}
		}
		return GetMove;
	}
	/// <summary>
	/// Like MoveU, but y is walked from GameSize[1]-1 downward, so tiles pack toward y = 3.
	/// </summary>
	bool MoveD(){
		bool GetMove = false;	
		for(int GameY = 0;GameY < GameSize[1];GameY++){
			int NextPoint = GameSize[1]-1;
			for(int GameX = GameSize[1]-1;GameX >= 0; GameX--){
				if( GameNumber[GameY][GameX] > 0){
					if(GameNumber[GameY][NextPoint] != GameNumber[GameY][GameX] && GameNumber[GameY][NextPoint] != 0)
					{
						NextPoint--;
					}
					if(NextPoint != GameX){
						bool Merge = GameNumber[GameY][NextPoint] > 0;
						ReplaceItem(GameY,GameX,GameY,NextPoint);
						GetMove = true;
						if(Merge){
							NextPoint--;
						}
					}
				}
			}
		}

		return GetMove;
	}
	#endregion
	#region Npc item
	
	/// <summary>
	/// Moves the value and view from the source cell to the target. An empty target receives the
	/// value unchanged, and an occupied one sums the two, e.g. 2 onto 2 gives 4.
	/// </summary>
	void ReplaceItem(int _ReplaceX,int _ReplaceY,int _ReplaceNextPointX,int _ReplaceNextPointY){
		// Destroy (old target cube) 
		if (GameItem [_ReplaceNextPointX][_ReplaceNextPointY] != null)
			GameItem [_ReplaceNextPointX][_ReplaceNextPointY].DestroyDelay (5f);

		GameNumber [_ReplaceNextPointX][_ReplaceNextPointY] += GameNumber [_ReplaceX][_ReplaceY];
		GameNumber [_ReplaceX][_ReplaceY] =	 0;
		// The moving cube's view becomes the target's, and the source cell is left empty in both
		// grids.
		GameItem [_ReplaceNextPointX][_ReplaceNextPointY] = GameItem [_ReplaceX][_ReplaceY];
		GameItem [_ReplaceX] [_ReplaceY] = null;
		GameItem [_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.RelativePosition = new Vector3((_ReplaceNextPointX*115)+10,(_ReplaceNextPointY*115)+10);
		// Update Target Cube
		
		GameItem [_ReplaceNextPointX] [_ReplaceNextPointY].CubeLabel.Text = GameNumber[_ReplaceNextPointX][_ReplaceNextPointY].ToString();
		int fontType = GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Text.Length-1;
		
		if(GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.TextScale != FontSize[fontType])
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.TextScale = FontSize[fontType];				
		
		// ColorList needs a key for every value a merge can produce, since a Dictionary indexer
		// throws on a missing key.
		GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.BackgroundColor = ColorList[GameNumber[_ReplaceNextPointX][_ReplaceNextPointY]];

	}
	#endregion

	#endregion
	#endregion
}
