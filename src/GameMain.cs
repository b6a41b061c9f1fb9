/*
 * Runs a 2048-style sliding-tile game on a 4x4 board, with menus, sound settings and a two-player
 * mode over the GoogleApi or BluetoothApi link. Arrow keys (polled in Update) or touch strings
 * (MoveCubeTouch) call one of four slide routines. These walk each row or column and pass every
 * tile move or merge to ReplaceItem, which keeps the value grid GameNumber and the cube grid
 * GameItem in step, scores merges and fills the skill bar. A successful slide spawns a new 2
 * through RandCube, which also serializes the board and sends it over any active link. Incoming
 * text reaches GameReceive, which drops attack tiles, ends the game, records the opponent's
 * country or shows the opponent's board. GameReset must run before each new game because it
 * destroys the cubes and replaces both grids.
 */
using System.Collections.Generic;
using UnityEngine;
using DaikonForge.Tween;
using GooglePlayGames;
using System;
using Random = UnityEngine.Random;


public class GameMain:MonoBehaviour {

	public dfPanel Game_UI, Game_Title, Game_NPC, Game_MY;
	public GameObject GameScreen_My;
	public dfPanel GamePanle_My;
	public GameObject Item;

	public GoogleAPI GoogleApi;

	public BluetoothAPI BluetoothApi;

	/// <summary>
	/// Tile values indexed [x][y], 0 meaning empty; sized 5x5 though play only uses the GameSize
	/// area, so serialized boards also carry the unused zero cells.
	/// </summary>
	private int[][] GameNumber = new int[5][]{new int[5],new int[5],new int[5],new int[5],new int[5]};
	public GameShow GameShowControl;
	public dfLabel MyScoreLabel, NpcScoreLabel;

	/// <summary>
	/// Cube objects parallel to GameNumber: a non-null entry is the cube showing the value at the
	/// same [x][y].
	/// </summary>
	private CubeMain[][] GameItem = new CubeMain[5][]{new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5]}; 

	/// <summary>
	/// Active board width and height; every loop and random pick is bounded by these, not by the
	/// 5x5 arrays.
	/// </summary>
	private int[] GameSize = new int[2]{4,4};

	/// <summary>
	/// Text scale indexed by digit count minus one, e.g. "2" uses 1f and "1024" uses .8f, so longer
	/// numbers still fit the cube.
	/// </summary>
	public float[] FontSize = new float[]{1f,1f,1f,.8f,.6f,.5f,.4f};

	public Dictionary<int,Color> ColorList = new Dictionary<int, Color>();
	/// <summary>
	/// A merged-away cube is destroyed after this delay, which outlasts the 0.08 s slide, so it
	/// stays visible until the incoming cube covers it.
	/// </summary>
	private float DestroyDelayTime = .2f;

	/// <summary>
	/// MySkill only holds the remainder below MySkillBar.MaxValue; each full bar becomes one
	/// pending attack in AttackNumber.
	/// </summary>
	private int MyScore,MySkill;

	/// <summary>
	/// Set by a slide to request one spawn; RandCube clears it so a later frame with no key press
	/// does not spawn again.
	/// </summary>
	private bool CreateCube;

	public dfProgressBar MySkillBar;
	public dfTweenGroup MySkillATKTween;
	public dfPanel GameOver_My,YouWin_My;

	public dfPanel GoogleUI_Panel;
	public dfLabel GoogleUI_Label;

	public dfButton SingleplayButton, MultiplayerButton;
	public dfPanel TrainingBack;


	public dfPanel BluetoothUI;
	public dfPanel MultiplayerBack; 

	public TweenFlash MyScreenFlash;
	public string Country,EnemyCountry;

	public AudioSource Audio_Music, Audio_Group, Audio_Move;

	public dfSlicedSprite GameBG;


	private void Start(){

		// Reads the device's default locale country through Android's java.util.Locale; an empty
		// code falls back to a sprite name so the score label markup still names a sprite.
		Application.targetFrameRate = 60;

		Country = string.Empty;
		AndroidJavaObject locale = new AndroidJavaClass ("java/util/Locale").CallStatic<AndroidJavaObject>("getDefault");
		Country = locale.Call<string>("getCountry");
		Debug.Log("Country:" + Country);

		if (Country == string.Empty) {
			Country = "play_Training";
		}

		EnemyCountry = string.Empty;

		// ColorSetting must fill ColorList before any cube is placed, because RandCube and
		// ReplaceItem look up colors by tile value.
		ColorSetting();
		GameShowControl.GameStart(GameSize);
		Game_Title.IsVisible = true;
		Game_NPC.IsVisible = false;
		Game_MY.IsVisible = false;
		SoundFirst();
	}

	private void Update(){
		MoveCube();
	}

	private void ColorSetting(){
		// Keys are 0 and the powers of two 2 through 65536 (each key doubles the one before), so
		// every tile value a merge can produce up to 65536 has a color; a larger value would make
		// the lookups throw.
		ColorList.Add(0,new Color(36f/255f,107f/255f,216f/255f,1));
		ColorList.Add(0+2,new Color(25f/255f,107f/255f,216f/255f,1));
		ColorList.Add(0+2+2,new Color(0f/255f,151f/255f,255f/255f,1));
		ColorList.Add(0+2+2+4,new Color(0f/255f,200f/255f,200f/255f,1));
		ColorList.Add(0+2+2+4+8,new Color(0f/255f,200f/255f,103f/255f,1));
		ColorList.Add(0+2+2+4+8+16,new Color(100f/255f,172f/255f,0f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32,new Color(255f/255f,142f/255f,0f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64,new Color(255f/255f,79f/255f,0f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128,new Color(245f/255f,.289f,.496f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256,new Color(196f/255f,172f/255f,0f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512,new Color(174f/255f,18f/255f,255f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512+1024,new Color(255f/255f,0f/255f,185f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512+1024+2048,new Color(0f/255f,0f/255f,255f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512+1024+2048+4096,new Color(18f/255f,18f/255f,18f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512+1024+2048+4096+8192,new Color(18f/255f,18f/255f,18f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512+1024+2048+4096+8192+16384,new Color(18f/255f,18f/255f,18f/255f,1));
		ColorList.Add(0+2+2+4+8+16+32+64+128+256+512+1024+2048+4096+8192+16384+32768,new Color(175f/255f,175f/255f,175f/255f,1));
	}

	public void Singleplay(){
		GameReset();
		Game_NPC.IsVisible = false;
		Game_MY.IsVisible = true;
		MySkillBar.IsVisible = false;
		TrainingBack.IsVisible = true;
		MultiplayerBack.IsVisible = false;
		GameOver_My.gameObject.SetActive(false);
		YouWin_My.gameObject.SetActive(false);
		Game_UI.gameObject.SetActive(false);
		GameStart();
	}

	public void Multiplayer(){
		GameReset();
		// With an existing sign-in the flow skips straight to connecting; otherwise Login starts
		// the sign-in first.
		if(GoogleApi.GoogleActive){
			LoginSuccess();
		}else{
			Login();
		}
	}

	public void GameReset(){

		// Each cube is destroyed immediately before both grids are replaced, so no cube object
		// survives into the next game.
		foreach(CubeMain[] cm in GameItem){
			foreach(CubeMain c in cm){
				if(c != null){
					c.DestroyDelay(0);
				}
				
			}
		}

		GameNumber = new int[5][]{new int[5],new int[5],new int[5],new int[5],new int[5]};
		GameItem = new CubeMain[5][]{new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5],new CubeMain[5]}; 
		MyScore = 0;
		MySkill = 0;
		AttackNumber = 0;
		// Score labels use sprite markup so the flag sprite named by the country string shows
		// before the text.
		MyScoreLabel.Text = "[sprite \"" + Country + "\"]" + "    YOU : 0";
		NpcScoreLabel.Text = "[sprite \"" + "play_Training" + "\"] " + "Player : 0";
		MySkill = 0;
		MySkillBar.Value = 0;
		MultiplayerButton.IsVisible = true;
		SingleplayButton.IsVisible = true;
		BluetoothUI.IsVisible = false;
		WIFIUI.IsVisible = false;
		GameShowControl.GameReset();
	}

	public void Login(){
		GoogleUI_Panel.IsVisible = true;
		GoogleUI_Label.Text = "Login...";
		GoogleApi.Login();
	}

	public void LoginSuccess(){
		GoogleUI_Panel.IsVisible = true;
		GoogleUI_Label.Text = "Connect Server...";
		GoogleApi.Connect();
	}

	public void Connecting(float percent){
		GoogleUI_Label.Text = "Wait Players...";
	}

	/// <summary>
	/// Entered once players are matched: resets the board, then shows both boards, the skill bar
	/// and the multiplayer back button before starting.
	/// </summary>
	public void ConnectSuccess(){
		GameReset();
		GoogleUI_Label.Text = "Start Game";
		Game_NPC.IsVisible = true;
		Game_MY.IsVisible = true;
		MySkillBar.IsVisible = true;
		MultiplayerBack.IsVisible = true;
		TrainingBack.IsVisible = false;
		GameOver_My.gameObject.SetActive(false);
		YouWin_My.gameObject.SetActive(false);
		Game_UI.gameObject.SetActive(false);
		GameStart();
	}

	/// <summary>
	/// Board messages are the score followed by 25 cell values, as built by GameNumberToString and
	/// read back by GameNumberDecode.
	/// </summary>
	public void GameSend(){
		if(GoogleApi.GoogleActive){
			string SendString = GameNumberToString(GameNumber);
			GoogleApi.Send(true,SendString);
		}
		if(BluetoothApi.BluetoothActive){
			string SendString = GameNumberToString(GameNumber);
			BluetoothApi.Send(SendString);
		}
	}

	/// <summary>
	/// Sends one attack to the opponent and plays the local attack animation; MoveCube calls this
	/// once for each full skill bar gathered during a move.
	/// </summary>
	public void GameAttack(){
		string SendString = "atk";
		if(GoogleApi.GoogleActive){
			GoogleApi.Send(true,SendString);
			MySkillATKTween.Play();
		}
		if(BluetoothApi.BluetoothActive){
			BluetoothApi.Send(SendString);
			MySkillATKTween.Play();
		}

	}

	/// <summary>
	/// Tells the opponent they won; sent whenever this player loses or surrenders.
	/// </summary>
	public void GameEnd(){
		string SendString = "win";
		if(GoogleApi.GoogleActive){
			GoogleApi.Send(true,SendString);
		}
		if(BluetoothApi.BluetoothActive){
			BluetoothApi.Send(SendString);
		}
	}

	public void GameReceive(string _ReceiveMessage){
		switch(_ReceiveMessage){
		case "atk":
			// Attack tiles are drawn from AttackNumberList, giving 64 six times in ten, 128 three
			// times and 256 once; if no empty cell is left, this player loses at once.
			bool Placed = RandCube(1,AttackNumberList[UnityEngine.Random.Range(0,AttackNumberList.Length)],"Atk");
			if(Placed == false){
				GameStartStatus = false;
				GameOver_My.gameObject.SetActive(true);
				GameOver_My.IsVisible = true;
				GameEnd();
			}
			break;
		case "win":
			GameStartStatus = false;
			YouWin_My.gameObject.SetActive(true);
			YouWin_My.IsVisible = true;
			break;
		default:
			// Until the opponent's country is known, only a message starting with "Country" is
			// used and any other text is ignored; after that, every other message is treated as a
			// board.
			if(EnemyCountry == string.Empty){
				if(_ReceiveMessage.Substring(0,7) == "Country"){
					EnemyCountry = _ReceiveMessage.Split(':')[1];
				}
			}else{
				int[][] ReceiveNumber = GameNumberDecode(_ReceiveMessage);
				GameShowControl.Synchronous(ReceiveNumber);
			}
			break;
		}
	}

	public bool GameStartStatus;
	public void GameStart(){
		// Two starting 2s are placed; RandCube already sends the board, but that send comes before
		// the country message, so the GameSend at the end gives the opponent a board after the
		// country is set.
		RandCube(2,2,"Add");
		GameStartStatus = true;
		Game_Title.IsVisible = false;
		MyScreenFlash.Flash(2.1f);
		CountrySend();
		MusicControl(true);
		GameSend();
	}

	private void CountrySend(){
		if(GoogleApi.GoogleActive){
			GoogleApi.Send(true,"Country:" + Country);
		}
		if(BluetoothApi.BluetoothActive){
			BluetoothApi.Send("Country:" + Country);
		}

	}

	/// <summary>
	/// Places up to _Number cubes of value _SetInt in random empty cells, plays the attack or
	/// pop-in animation chosen by _Status, then sends the board. Returns true if at least one cube
	/// was placed, so a full board returns false.
	/// </summary>
	private bool RandCube(int _Number,int _SetInt,string _Status){
		CreateCube = false;
		bool Placed = false;
		for( int i = 0 ; i < _Number ; i++){
			int[] GamePoint = GetPoint();
			if(GamePoint != null){
				GameObject go = GamePanle_My.AddPrefab(Item).gameObject;
				CubeMain cm = go.GetComponent<CubeMain>();
				// Cells sit on a 115-unit pitch with a 10-unit margin, e.g. cell (3,0) lands at
				// (355,10).
				Vector3 Position = new Vector3(10 + (GamePoint[0]*115),10 + (GamePoint[1]*115),0);

				GameNumber[GamePoint[0]][GamePoint[1]] = _SetInt;
				GameItem[GamePoint[0]][GamePoint[1]] = cm;

				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.RelativePosition = Position;
				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.Text = GameNumber[GamePoint[0]][GamePoint[1]].ToString();
				// The color is keyed by the label text parsed back to an int, so the text must be
				// set first.
				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.BackgroundColor = ColorList[ int.Parse( GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.Text ) ];
				var textLength = GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.Text.Length - 1;
				if(GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.TextScale != FontSize[textLength]){
					GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.TextScale = FontSize[textLength];
				}
				go.SetActive(true);

				switch(_Status){
				case "Atk":
					GameItem[GamePoint[0]][GamePoint[1]].CubeTween_Attack.Play();
					break;
				default:
					GameItem[GamePoint[0]][GamePoint[1]].CubeTween_ScaleBig.Play();
					break;
				}

				GameItem[GamePoint[0]][GamePoint[1]].CubeLabel.Opacity = 1;
				Placed = true;
			}
		}

		GameSend();
		return Placed;
	}

	/// <summary>
	/// Tries three random cells first; if all are occupied it scans x-major for the first empty
	/// cell, and returns null only when the active area is full.
	/// </summary>
	private int[] GetPoint(){
		for(int i = 0 ; i < 3 ; i ++){
			int[] GamePoint = new int[2];
			GamePoint[0] = UnityEngine.Random.Range(0,GameSize[0]);
			GamePoint[1] = UnityEngine.Random.Range(0,GameSize[1]);
			if(GameNumber[GamePoint[0]][GamePoint[1]] == 0){
				return GamePoint;
			}
		}

		for(int i = 0 ; i < GameSize[0] ; i ++){
			for(int j = 0 ; j < GameSize[1] ; j++){
				if(GameNumber[i][j] == 0){
					int[] GamePoint = new int[2];
					GamePoint[0] = i;
					GamePoint[1] = j;
					return GamePoint;
				}
			}
		}

		return null;

	}

	/// <summary>
	/// Ten entries drawn uniformly, so repeats set the odds of each attack tile value.
	/// </summary>
	private int[] AttackNumberList = new int[10]{64,64,64,64,64,64,128,128,128,256};
	private int AttackNumber = 0;
	/// <summary>
	/// Runs every frame; only while a game is running do key releases slide the board, spawn a
	/// tile, send pending attacks and check for game over.
	/// </summary>
	private void MoveCube(){
		if(GameStartStatus){
			if(Input.GetKeyUp("left")){
				CreateCube = MoveL();
			}
			if(Input.GetKeyUp("right")){
				CreateCube = MoveR();
			}
			if(Input.GetKeyUp("up")){
				CreateCube = MoveU();
			}
			if(Input.GetKeyUp("down")){
				CreateCube = MoveD();
			}
			// Only a slide that moved at least one tile spawns a new tile, so pressing toward a
			// wall that is already packed adds nothing.
			if(CreateCube){
				RandCube(1,2,"Add");
				SoundControl("Move");
			}
			// Attacks are collected by ReplaceItem during the slide and sent here after the spawn,
			// then cleared so each is sent once.
			if(AttackNumber > 0){
				for(int i = 0 ; i < AttackNumber ; i++){
					GameAttack();	
				}
				AttackNumber = 0;
			}
			
			GameOverCheck();
		}
	}

	/// <summary>
	/// Touch counterpart of MoveCube with the same spawn, attack and game-over steps; an unknown
	/// key leaves CreateCube unchanged.
	/// </summary>
	public void MoveCubeTouch(string _Key){
		if(GameStartStatus){
		switch (_Key){
			case "Left":
				CreateCube = MoveL();
				break;
			case "Right":
				CreateCube = MoveR();
				break;
			case "Up":
				CreateCube = MoveU();
				break;
			case "Down":
				CreateCube = MoveD();
				break;
			}
			if(CreateCube){
				RandCube(1,2,"Add");
				SoundControl("Move");
			}
		
			if(AttackNumber > 0){
				Debug.Log("AttackNumber:" + AttackNumber);
				for(int i = 0 ; i < AttackNumber ; i++){
					GameAttack();	
				}
				AttackNumber = 0;
			}
			
			GameOverCheck();
		}
	}

	/// <summary>
	/// Slides every row toward x = 0. ReplaceNextPointX is the target cell: it holds while the
	/// target is empty or equal to the tile, moves on past an unequal tile, and moves on after a
	/// merge so a merged tile cannot merge again in the same slide. Example row [2,2,4,0]: the
	/// second 2 merges into cell 0 (target becomes 1), then the 4 slides into cell 1, giving
	/// [4,4,0,0].
	/// </summary>
	public bool MoveL(){
		bool GetMove = false;
		for(int i = 0 ; i < GameSize[1] ; i++){//Y 0 ~ 3
			int ReplaceNextPointX = 0;
			for(int j = 0 ; j < GameSize[0] ; j++){//X 0 ~ 3
				if(GameNumber[j][i] > 0){
					if(GameNumber[ReplaceNextPointX][i] != GameNumber[j][i]){
						if(GameNumber[ReplaceNextPointX][i] != 0){
							ReplaceNextPointX += 1;
						}
					}
					if(ReplaceNextPointX != j){
						bool Merge = false;
						if(GameNumber[ReplaceNextPointX][i] > 0){
							Merge = true;
						}

						ReplaceItem(j,i,ReplaceNextPointX,i);
						GetMove = true;
						if(Merge){
							ReplaceNextPointX +=1;
						}
					}
				}
			}
		}

		return GetMove;
	}

	/// <summary>
	/// Mirror of MoveL toward x = GameSize[0]-1: rows are scanned from the right and the target
	/// index steps down.
	/// </summary>
	public bool MoveR(){
		bool GetMove = false;
		for(int i = 0 ; i < GameSize[1] ; i++){//Y 0 ~ 3
			int ReplaceNextPointX = GameSize[0] - 1;
			for(int j = GameSize[0] - 1 ; j >= 0 ; j--){//X 0 ~ 3
				if(GameNumber[j][i] > 0){
					if(GameNumber[ReplaceNextPointX][i] != GameNumber[j][i]){
						if(GameNumber[ReplaceNextPointX][i] != 0){
							ReplaceNextPointX -= 1;
						}
					}
					if(ReplaceNextPointX != j){
						bool Merge = false;
						if(GameNumber[ReplaceNextPointX][i] > 0){
							Merge = true;
						}

						ReplaceItem(j,i,ReplaceNextPointX,i);
						GetMove = true;
						if(Merge){
							ReplaceNextPointX -=1;
						}
					}
				}
			}
		}

		return GetMove;
	}

	/// <summary>
	/// Same rule as MoveL applied to columns toward y = 0, with the target moving along y.
	/// </summary>
	public bool MoveU(){
		
		bool GetMove = false;
		for(int i = 0 ; i < GameSize[0] ; i++){//X 0 ~ 3
			int ReplaceNextPointY = 0;
			for(int j = 0 ; j < GameSize[1] ; j++){//Y 0 ~ 3
				if(GameNumber[i][j] > 0){
					if(GameNumber[i][ReplaceNextPointY] != GameNumber[i][j]){
						if(GameNumber[i][ReplaceNextPointY] != 0){
							ReplaceNextPointY += 1;
						}
					}
					if(ReplaceNextPointY != j){
						
						bool Merge = false;
						if(GameNumber[i][ReplaceNextPointY] > 0){
							Merge = true;
						}
						ReplaceItem(i,j,i,ReplaceNextPointY);
						GetMove = true;
						if(Merge){
							ReplaceNextPointY +=1;
						}
					}
				}
			}
		}

		return GetMove;
	}

	/// <summary>
	/// Mirror of MoveU toward y = GameSize[1]-1, scanning each column from the bottom.
	/// </summary>
	public bool MoveD(){
		bool GetMove = false;
		for(int i = 0 ; i < GameSize[0] ; i++){//X 0 ~ 3
			int ReplaceNextPointY = GameSize[1] - 1;
			for(int j = GameSize[1] - 1 ; j >= 0 ; j--){//Y 0 ~ 3
				if(GameNumber[i][j] > 0){
					if(GameNumber[i][ReplaceNextPointY] != GameNumber[i][j]){
						if(GameNumber[i][ReplaceNextPointY] != 0){
							ReplaceNextPointY -= 1;
						}
					}
					if(ReplaceNextPointY != j){
						bool Merge = false;
						if(GameNumber[i][ReplaceNextPointY] > 0){
							Merge = true;
						}
						ReplaceItem(i,j,i,ReplaceNextPointY);
						GetMove = true;
						if(Merge){
							ReplaceNextPointY -=1;
						}
					}
				}
			}
		}

		return GetMove;
	}

	/// <summary>
	/// Moves the tile at (_ReplaceX,_ReplaceY) onto the target cell, adding values when the target
	/// is occupied. Callers only pass an empty target or one holding an equal value.
	/// </summary>
	private void ReplaceItem(int _ReplaceX,int _ReplaceY,int _ReplaceNextPointX,int _ReplaceNextPointY){
		
		if(GameItem[_ReplaceNextPointX][_ReplaceNextPointY] != null){
			
			// The cube already on the target is removed after the slide delay, and the moving
			// cube's ZOrder is raised to at least the target's so it draws on top while sliding
			// over.
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].DestroyDelay(DestroyDelayTime);
			if(GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.ZOrder > GameItem[_ReplaceX][_ReplaceY].CubeLabel.ZOrder){
				
				GameItem[_ReplaceX][_ReplaceY].CubeLabel.ZOrder = GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.ZOrder;
			}
		}
		// Type 1 is a merge (target held a value) and type 2 is a plain slide into an empty cell;
		// this must be decided before the values are added below.
		int ReplaceType = 0;
		if(GameNumber[_ReplaceNextPointX][_ReplaceNextPointY] > 0){
			ReplaceType = 1;
		}else if(GameItem[_ReplaceX][_ReplaceY] != null){
			ReplaceType = 2;
		} 

		GameNumber[_ReplaceNextPointX][_ReplaceNextPointY] += GameNumber[_ReplaceX][_ReplaceY];
		GameNumber[_ReplaceX][_ReplaceY] = 0;

		if(ReplaceType == 1){
			// Score and skill both grow by the merged value. For example, if MaxValue were 100,
			// MySkill at 96 plus a merge into 8 gives 104: one attack is queued and the bar shows
			// 4.
			MyScore += GameNumber[_ReplaceNextPointX][_ReplaceNextPointY];
			MySkill += GameNumber[_ReplaceNextPointX][_ReplaceNextPointY];
			AttackNumber += Mathf.FloorToInt(MySkill/MySkillBar.MaxValue);
			float _SkillValue = MySkill % MySkillBar.MaxValue;
			Debug.Log("MyScore:" + MyScore + " , MySkill:" + MySkill + " , AttackNumber:" + AttackNumber + " , _SkillValue:" + _SkillValue);
			MySkillBar.Value = _SkillValue;
			MySkill = (int)_SkillValue;
			MyScoreLabel.Text = "[sprite \"" + Country + "\"]" + "    YOU : " + MyScore.ToString();

			SoundControl("Group");
		}
		GameItem[_ReplaceNextPointX][_ReplaceNextPointY] = GameItem[_ReplaceX][_ReplaceY];
		GameItem[_ReplaceX][_ReplaceY] = null;

		// A cube still popping in is stopped and set back to its full 95x95 size so it does not
		// stay part-scaled after it moves.
		if(GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeTween_ScaleBig.IsPlaying){
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeTween_ScaleBig.Stop();
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Width = 95;
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Height = 95;
		}
		
		GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Text = GameNumber[_ReplaceNextPointX][_ReplaceNextPointY].ToString();
		var textLength = GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Text.Length - 1;
		if(GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.TextScale != FontSize[textLength]){
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.TextScale = FontSize[textLength];
		}
		GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.BackgroundColor = ColorList[ int.Parse( GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Text ) ];

		// The flash tween ends on the new value's color; for a merge it plays only once the slide
		// finishes.
		dfTweenColor32 FlashTween = GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeTween_Flash;
		FlashTween.EndValue = ColorList[ int.Parse( GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.Text ) ];
		
		if(ReplaceType == 1){
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.TweenProperty<Vector3>("RelativePosition")
			.SetAutoCleanup(true)
			.SetStartValue(GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.RelativePosition)
			.SetEndValue(new Vector3(10 + (_ReplaceNextPointX*115),10 + (_ReplaceNextPointY*115),0))
			.SetDuration(.08f)
				.OnCompleted((sender)=>{
					FlashTween.Play();
				})
			.Play();
		}else if(ReplaceType == 2){
			GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.TweenProperty<Vector3>("RelativePosition")
			.SetAutoCleanup(true)
			.SetStartValue(GameItem[_ReplaceNextPointX][_ReplaceNextPointY].CubeLabel.RelativePosition)
			.SetEndValue(new Vector3(10 + (_ReplaceNextPointX*115),10 + (_ReplaceNextPointY*115),0))
			.SetDuration(.08f)
			.Play();
		}
		
	}

	/// <summary>
	/// Starts with the score, then appends every cell of all five rows, comma-separated, giving 26
	/// fields. The score is added first, so every cell value gets a leading comma.
	/// </summary>
	private string GameNumberToString(int[][] _GameNumber){
		string NumberString = string.Empty;

		NumberString += MyScore.ToString();

		foreach(int[] Row in _GameNumber){
			foreach(int Number in Row){
				if(NumberString == string.Empty){
					NumberString += Number.ToString();
				}else{
					NumberString = NumberString  + "," + Number.ToString();
				}
			}
		}
		return NumberString;
	}

	/// <summary>
	/// Field 0 is the opponent's score, shown on NpcScoreLabel; the next 25 fields fill a 5x5 grid
	/// in the same row order GameNumberToString writes.
	/// </summary>
	private int[][] GameNumberDecode(string _DecodeString){
		int[][] ReceiveNumber = new int[5][]{new int[5],new int[5],new int[5],new int[5],new int[5]};
		string[] Fields = _DecodeString.Split(',');

		int X = 5;
		int Y = 5;

		int FieldIndex = 0;
		NpcScoreLabel.Text = "[sprite \"" + EnemyCountry + "\"] Player : " + Fields[FieldIndex];
		FieldIndex +=1;
		for(int i = 0 ; i < X ; i++){
			for(int j = 0 ; j < Y ; j++){
				ReceiveNumber[i][j] = int.Parse(Fields[FieldIndex]);
				FieldIndex +=1;
			}
		}
		return ReceiveNumber;
	}

	/// <summary>
	/// Game over only when every cell is filled and no cell equals a neighbor along either axis.
	/// The break only leaves the inner loop, which is harmless because GameOver stays false once it is
	/// cleared.
	/// </summary>
	private void GameOverCheck(){
		// Starts as true and is cleared by any empty cell or any equal pair of neighbours, which
		// are the only cases where a slide could still change the board.
		bool GameOver = true;
		int X = GameSize[0]-1;
		int Y = GameSize[1]-1;
		for(int i = 0 ; i <= X ; i++){
			for(int j = 0 ; j <= Y ; j++){
				
				if(GameNumber[i][j] == 0){
					GameOver = false;
					break;
				}else{
					if(i-1 >= 0){
						if(GameNumber[i][j] == GameNumber[i-1][j]){
							GameOver = false;
							break;
						}
					}
					
					if(i+1 <= X){
						if(GameNumber[i][j] == GameNumber[i+1][j]){
							GameOver = false;
							break;
						}
					}
					
					if(j-1 >= 0){
						if(GameNumber[i][j] == GameNumber[i][j-1]){
							GameOver = false;
							break;
						}
					}
					
					if(j+1 <= Y){
						if(GameNumber[i][j] == GameNumber[i][j+1]){
							GameOver = false;
							break;
						}
					}
				}
			}
		}

		// On a lost board, play stops, the game-over panel shows and the opponent is told they
		// won.
		if(GameOver){
			Debug.Log("GameOver_My.IsVisible:" + GameOver_My.IsVisible);
			GameStartStatus = false;
			GameOver_My.gameObject.SetActive(true);
			GameOver_My.IsVisible = true;
			GameEnd();
		}
	}

	/// <summary>
	/// Returns to the menu: resets the board, hides every game panel, signs out of any active link,
	/// stops music, picks a new background color and may show the ad.
	/// </summary>
	public void GameTitle(){
		GameReset();
		Game_UI.gameObject.SetActive(true);
		GameOver_My.IsVisible = false;
		YouWin_My.IsVisible = false;
		Game_MY.IsVisible = false;
		Game_NPC.IsVisible = false;
		TrainingBack.IsVisible = false;
		MultiplayerBack.IsVisible = false;
		Game_Title.IsVisible = true;
		GoogleUI_Panel.IsVisible = false;
		MultiplayerButton.IsVisible = true;
		SingleplayButton.IsVisible = true;
		BluetoothUI.IsVisible = false;
		WIFIUI.IsVisible = false;
		if(GoogleApi.GoogleActive){
			GoogleApi.Logout();
		}
		if(BluetoothApi.BluetoothActive){
			BluetoothApi.Logout();
		}
		
		GameStartStatus = false;

		EnemyCountry = string.Empty;

		MusicControl(false);

		BgChange();

		ADShow();
	}

	public void BluetoothUIShow(){
		BluetoothUI.IsVisible = true;
	}

	public void GoogleBack(){
		GoogleApi.Logout();
		GoogleUI_Panel.IsVisible = false;
	}

	/// <summary>
	/// Surrendering is handled like a lost board: play stops and the opponent is sent "win".
	/// </summary>
	public void Surrender(){
		GameStartStatus = false;
		GameOver_My.gameObject.SetActive(true);
		GameOver_My.IsVisible = true;
		GameEnd();
	}

	public void Disconnection(){
		// A dropped link counts as a win only while the menu UI is hidden, meaning a game screen
		// is showing.
		if(!Game_UI.IsVisible){
			YouWin_My.gameObject.SetActive(true);
			YouWin_My.IsVisible = true;
		}
	}

	private bool SoundOn;
	/// <summary>
	/// Starting music also needs the saved sound setting, but stopping always works so music ends
	/// even when sound is off.
	/// </summary>
	public void MusicControl(bool _isOpen){
		if(_isOpen){
			if(SoundOn){
				Audio_Music.Play();
			}
		}else{
			Audio_Music.Stop();
		}
	}

	public void SoundControl(string _AudioName){
		if(SoundOn){
			switch(_AudioName){
			case "Group":
				Audio_Group.Play();
				break;
			case "Move":
				Audio_Move.Play();
				break;
			}
		}
	}

	/// <summary>
	/// Each color channel is picked between 7 and 129 out of 255, keeping the background in the
	/// darker half of the range.
	/// </summary>
	private void BgChange(){
		float StartValue = 7;
		float EndValue = 129;
		GameBG.Color = new Color(UnityEngine.Random.Range(StartValue,EndValue)/255,UnityEngine.Random.Range(StartValue,EndValue)/255,UnityEngine.Random.Range(StartValue,EndValue)/255,1);
	}

	/// <summary>
	/// On first run the setting is stored as on; the button sprite is then set to match the stored
	/// choice.
	/// </summary>
	private void SoundFirst(){
		string SoundKey = "SoundOn";
		if(PlayerPrefs.HasKey(SoundKey)){
			if(PlayerPrefs.GetInt(SoundKey) == 1){
				SoundOn = true;
			}else{
				SoundOn = false;
			}
		}else{
			PlayerPrefs.SetInt(SoundKey,1);
			SoundOn = true;
		}

		if(SoundOn){
			SoundSwitchButton.Text = "[sprite \"Sound_Open\"]";
		}else{
			SoundSwitchButton.Text = "[sprite \"Sound_Mute\"]";
		}
	}

	public dfButton SoundSwitchButton;
	/// <summary>
	/// Flips the sound setting and stores it; turning sound back on restarts music only during a
	/// game.
	/// </summary>
	public void SoundSwitch(){
		string SoundKey = "SoundOn";
		if(SoundOn){
			SoundOn = false;
			SoundSwitchButton.Text = "[sprite \"Sound_Mute\"]";
			MusicControl(false);
			PlayerPrefs.SetInt(SoundKey,0);
		}else{
			SoundOn = true;
			SoundSwitchButton.Text = "[sprite \"Sound_Open\"]";
			if(GameStartStatus){
				MusicControl(true);
			}
			PlayerPrefs.SetInt(SoundKey,1);
		}
	}

	public dfTweenGroup Ad01;
	/// <summary>
	/// The ad sprite is returned to its start position each time; Range(0,10) &gt; 7 is true only
	/// for 8 or 9, so the ad plays about one time in five.
	/// </summary>
	private void ADShow(){
		Ad01.Stop();
		Ad01Sprite.RelativePosition = new Vector3(820,868,0);
		if(UnityEngine.Random.Range(0,10) > 7){
			Ad01.Play();
		}
	}
	public dfSlicedSprite Ad01Sprite;

	/// <summary>
	/// Logs a design event and then opens a store page for another app.
	/// </summary>
	public void ADDirectLink(){
		GA.API.Design.NewEvent("AD01");
        Application.OpenURL("market://details?id=com.ixvirex.tank.android");
	}

	public dfPanel WIFIUI;
	public WIFIAPI Wifiapi;
	/// <summary>
	/// Opens the Wi-Fi panel with both of the WIFIAPI message panels hidden.
	/// </summary>
	public void WIFIUIShow(){
		WIFIUI.IsVisible = true;
		Wifiapi.MessagePanel.IsVisible = false;
		Wifiapi.MessagePanelClient.IsVisible = false;
		
	}
}
