// The start: does the engine's part for the game's scripts. It builds the scene as the inspector wires
// it, runs the frames at Application.targetFrameRate, takes typed commands and prints what the
// screen shows after each. Commands: left, right, up, down (that key comes up); swipe Left|Right|Up|Down;
// the name of a public method of a scene component, as Singleplay or WIFIAPI.Logout (a button's
// click); type TEXT (typed into the server-number box); an empty line; quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Roots holds the top-level controls and Boards the panels printed as tile grids; Build fills
/// both, and Screen walks Roots in the order they were added.
/// </summary>
public class Example
{
	public GameMain Game;
	public GameMainNpc Npc;
	/// <summary>
	/// Add fills this, only for controls made without a parent, in creation order, so the screen
	/// prints top-level controls in the order Build made them.
	/// </summary>
	public readonly List<dfControl> Roots = new List<dfControl>();
	/// <summary>
	/// Print lays these panels out as a 4x4 grid of their label tiles instead of listing their
	/// children.
	/// </summary>
	public readonly List<dfControl> Boards = new List<dfControl>();

	public static void Main(){
		Example example = Build();
		BlockingCollection<string> input = new BlockingCollection<string>();
		// Console input is read on a background thread so the main loop can keep running frames
		// while no line has come.
		new Thread(() => {
			string line;
			while((line = Console.ReadLine()) != null){
				input.Add(line);
			}
			// When standard input ends, "quit" is queued so the loop below stops.
			input.Add("quit");
		}){ IsBackground = true }.Start();
		// The empty command only runs frames, so the first screen shows the scene after Start has
		// run.
		example.Command(string.Empty);
		while(true){
			string line;
			// Waits at most one frame's time for a line, 1000 / 30 = 33 ms at 30 fps; with no line
			// one frame runs, so tweens and timed calls go on while idle.
			if(input.TryTake(out line, 1000 / Application.targetFrameRate)){
				if(line.Trim() == "quit"){
					break;
				}
				example.Command(line.Trim());
			}else{
				PlayerLoop.Frame();
			}
		}
	}

	T Add<T>(dfControl _Parent, string _Name) where T : dfControl, new(){
		// A child goes through AddControl, which stacks it above its siblings by ZOrder and names
		// its object after the type, so the name is set afterwards.
		T control = _Parent != null ? _Parent.AddControl<T>() : new GameObject(_Name).AddComponent<T>();
		control.gameObject.name = _Name;
		if(_Parent == null){
			Roots.Add(control);
		}
		return control;
	}

	dfLabel Caption(dfControl _Parent, string _Name, int _LangTxtIndex){
		dfLabel label = Add<dfLabel>(_Parent, _Name);
		label.gameObject.AddComponent<Language>().LangTxtIndex = _LangTxtIndex;
		return label;
	}

	static dfTweenGroup Group(GameObject _Object, params dfTweenPlayableBase[] _Tweens){
		// The group reads as playing while any member plays, and Play and Stop reach every member.
		dfTweenGroup group = _Object.AddComponent<dfTweenGroup>();
		group.Tweens.AddRange(_Tweens);
		return group;
	}

	static AudioSource Audio(string _Name){
		return new GameObject(_Name).AddComponent<AudioSource>();
	}

	/// <summary>
	/// Builds the scene anew, as the inspector wires it.
	/// </summary>
	public static Example Build(){
		// Load destroys what an earlier build left, drops pending timed calls and posted work and
		// resets Time.time to 0, so Build can run again.
		PlayerLoop.Load();
		// The handler is static and outlives Load, so it is cleared before the game's scripts set
		// it again.
		EasyTouch.On_SwipeEnd = null;
		Example e = new Example();

		GameObject item = new GameObject("Item");
		// The tile template is kept inactive, so its behaviours get no Start or Update.
		item.SetActive(false);
		CubeMain cube = item.AddComponent<CubeMain>();
		cube.CubeLabel = item.AddComponent<dfLabel>();
		cube.CubeTween_ScaleBig = item.AddComponent<dfTweenVector2>();
		cube.CubeTween_MoveReset = item.AddComponent<dfTweenVector3>();
		cube.CubeTween_Flash = item.AddComponent<dfTweenColor32>();
		cube.CubeTween_Attack = Group(item, item.AddComponent<dfTweenVector2>());
		// This group holds the same two components as CubeTween_ScaleBig and CubeTween_MoveReset,
		// so playing it starts both.
		cube.CubeTween_ScaleBig_Reset = Group(item, cube.CubeTween_ScaleBig, cube.CubeTween_MoveReset);

		GameObject mainObject = new GameObject("GameMain");
		GameMain main = e.Game = mainObject.AddComponent<GameMain>();
		GameShow show = mainObject.AddComponent<GameShow>();
		main.GameShowControl = show;
		main.GoogleApi = mainObject.AddComponent<GoogleAPI>();
		main.BluetoothApi = mainObject.AddComponent<BluetoothAPI>();
		main.Item = show.Item = item;
		main.Audio_Music = Audio("Audio_Music");
		main.Audio_Group = Audio("Audio_Group");
		main.Audio_Move = Audio("Audio_Move");
		// GameTouch is not a control, so it is never printed; it reaches the game only through
		// Main.
		new GameObject("GameTouch").AddComponent<GameTouch>().Main = main;

		main.GameBG = e.Add<dfSlicedSprite>(null, "GameBG");
		main.Game_UI = e.Add<dfPanel>(null, "Game_UI");
		main.Game_Title = e.Add<dfPanel>(main.Game_UI, "Game_Title");
		main.SingleplayButton = e.Add<dfButton>(main.Game_Title, "SingleplayButton");
		e.Caption(main.SingleplayButton, "Caption", 0);
		main.MultiplayerButton = e.Add<dfButton>(main.Game_Title, "MultiplayerButton");
		e.Caption(main.MultiplayerButton, "Caption", 1);
		e.Caption(e.Add<dfButton>(main.Game_Title, "BluetoothButton"), "Caption", 2);
		e.Caption(e.Add<dfButton>(main.Game_Title, "WIFIButton"), "Caption", 3);
		main.GoogleUI_Panel = e.Add<dfPanel>(main.Game_UI, "GoogleUI_Panel");
		main.GoogleUI_Label = e.Add<dfLabel>(main.GoogleUI_Panel, "GoogleUI_Label");
		main.BluetoothUI = e.Add<dfPanel>(main.Game_UI, "BluetoothUI");
		main.WIFIUI = e.Add<dfPanel>(main.Game_UI, "WIFIUI");
		foreach(dfPanel lobby in new dfPanel[]{ main.BluetoothUI, main.WIFIUI }){
			e.Caption(lobby, "JoinRoomCaption", 4);
			e.Caption(lobby, "CreateRoomCaption", 5);
			e.Caption(lobby, "BackCaption", 6);
			// A hidden lobby is skipped by Print together with everything under it.
			lobby.IsVisible = false;
		}
		WIFIAPI wifi = main.Wifiapi = main.WIFIUI.gameObject.AddComponent<WIFIAPI>();
		wifi.NetworkViewObj = main.WIFIUI.gameObject.AddComponent<NetworkView>();
		e.Caption(main.WIFIUI, "InputCaption", 7);
		wifi.ConnectIP = e.Add<dfTextbox>(main.WIFIUI, "ConnectIP");
		// TextChanged fires only when the text really changes, so each accepted character calls
		// OnChange once.
		wifi.ConnectIP.TextChanged += (control, value) => wifi.OnChange();
		wifi.MessagePanel = e.Add<dfPanel>(main.WIFIUI, "MessagePanel");
		e.Caption(wifi.MessagePanel, "Caption", 8);
		wifi.MessageLabel = e.Add<dfLabel>(wifi.MessagePanel, "MessageLabel");
		wifi.MessagePanelClient = e.Add<dfPanel>(main.WIFIUI, "MessagePanelClient");
		main.GoogleUI_Panel.IsVisible = false;

		main.Game_MY = e.Add<dfPanel>(null, "Game_MY");
		main.GamePanle_My = e.Add<dfPanel>(main.Game_MY, "GamePanle_My");
		e.Boards.Add(main.GamePanle_My);
		main.MyScreenFlash = main.GamePanle_My.gameObject.AddComponent<TweenFlash>();
		main.MyScreenFlash.dftGroup = Group(main.GamePanle_My.gameObject, main.GamePanle_My.gameObject.AddComponent<dfTweenColor32>());
		main.MyScoreLabel = e.Add<dfLabel>(main.Game_MY, "MyScoreLabel");
		main.MySkillBar = e.Add<dfProgressBar>(main.Game_MY, "MySkillBar");
		// With MaxValue 100, Print shows the bar as Value/100.
		main.MySkillBar.MaxValue = 100;
		main.MySkillATKTween = Group(main.MySkillBar.gameObject, main.MySkillBar.gameObject.AddComponent<dfTweenFloat>());
		main.TrainingBack = e.Add<dfPanel>(main.Game_MY, "TrainingBack");
		main.MultiplayerBack = e.Add<dfPanel>(main.Game_MY, "MultiplayerBack");
		main.GameOver_My = e.Add<dfPanel>(main.Game_MY, "GameOver_My");
		main.YouWin_My = e.Add<dfPanel>(main.Game_MY, "YouWin_My");
		foreach(dfPanel end in new dfPanel[]{ main.GameOver_My, main.YouWin_My }){
			TweenPlay play = end.gameObject.AddComponent<TweenPlay>();
			play.dftColor32 = end.gameObject.AddComponent<dfTweenColor32>();
			play.dftFloat = end.gameObject.AddComponent<dfTweenFloat>();
			// While inactive, IsVisible reads false, so these panels are not printed and their
			// TweenPlay gets no Start or Update.
			end.gameObject.SetActive(false);
		}

		main.Game_NPC = e.Add<dfPanel>(null, "Game_NPC");
		// This panel under Game_NPC is separate from main.GamePanle_My, though it has the same
		// name.
		show.GamePanle_My = e.Add<dfPanel>(main.Game_NPC, "GamePanle_My");
		e.Boards.Add(show.GamePanle_My);
		main.NpcScoreLabel = e.Add<dfLabel>(main.Game_NPC, "NpcScoreLabel");

		main.SoundSwitchButton = e.Add<dfButton>(null, "SoundSwitchButton");
		main.Ad01Sprite = e.Add<dfSlicedSprite>(null, "Ad01Sprite");
		dfTweenVector3 promo = main.Ad01Sprite.gameObject.AddComponent<dfTweenVector3>();
		// Three seconds is 90 frames at 30 fps; the sprite shows "(playing)" only during that
		// time.
		promo.Length = 3;
		main.Ad01 = Group(main.Ad01Sprite.gameObject, promo);

		// The Npc's board is a root, so it prints at the top level as its own grid.
		dfPanel npcBoard = e.Add<dfPanel>(null, "GameMainNpc");
		e.Boards.Add(npcBoard);
		e.Npc = npcBoard.gameObject.AddComponent<GameMainNpc>();
		e.Npc.Main = main;
		e.Npc.GamePanle_My = npcBoard;
		e.Npc.Item = item;
		return e;
	}

	/// <summary>
	/// Runs frames for a quarter second of game time, long enough for a replaced tile to go.
	/// </summary>
	public void Frames(){
		// At 30 fps this runs 30 / 4 + 1 = 8 frames; the + 1 keeps at least one frame when the
		// integer division gives 0.
		for(int i = 0; i < Application.targetFrameRate / 4 + 1; i++){
			PlayerLoop.Frame();
		}
	}

	/// <summary>
	/// Carries out one typed command, runs the frames and returns what the screen shows.
	/// </summary>
	public string Command(string _Command){
		// The split is made only at the first space, so text after "type " keeps its own spaces.
		string[] words = _Command.Split(new char[]{ ' ' }, 2);
		if(new string[]{ "left", "right", "up", "down" }.Contains(_Command)){
			// Frame clears the released key, so GetKeyUp reports it during the next frame only.
			Input.Release(_Command);
		}else if(words[0] == "swipe" && words.Length == 2){
			Dictionary<string,Vector2> swipes = new Dictionary<string,Vector2>{
				{ "Left", new Vector2(-1, 0) }, { "Right", new Vector2(1, 0) }, { "Up", new Vector2(0, 1) }, { "Down", new Vector2(0, -1) } };
			// EasyTouch picks the direction from the longer axis, so these unit vectors give
			// exactly the named direction.
			if(swipes.ContainsKey(words[1])){
				EasyTouch.SwipeEnd(swipes[words[1]]);
			}else{
				Console.WriteLine("swipe Left, Right, Up or Down");
			}
		}else if(words[0] == "type" && words.Length == 2){
			foreach(char c in words[1]){
				// Each character goes through OnKeyPress, so MaxLength and the cursor apply as
				// with a keyboard, and characters past MaxLength are dropped.
				Game.Wifiapi.ConnectIP.OnKeyPress(new dfKeyEventArgs { Character = c });
			}
		}else if(_Command != string.Empty){
			Click(_Command);
		}
		// Frames run after every command, including the empty one and unknown ones.
		Frames();
		string screen = Screen();
		Console.Write(screen);
		return screen;
	}

	/// <summary>
	/// Calls a public method of a scene component by name, as a button's click does.
	/// </summary>
	void Click(string _Name){
		string[] parts = _Name.Split('.');
		// Only public, parameterless instance methods declared on the component's own class count,
		// so an inherited method such as Invoke is never found; a "Type.Method" name also requires
		// the class name to match.
		var found = PlayerLoop.Behaviours()
			.Select(b => new { Target = b, Method = b.GetType().GetMethod(parts.Last(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) })
			.Where(f => f.Method != null && (parts.Length == 1 || f.Target.GetType().Name == parts[0]))
			.GroupBy(f => f.Target.GetType()).ToList();
		if(found.Count == 1){
			try{
				found[0].First().Method.Invoke(found[0].First().Target, null);
			}catch(TargetInvocationException ex){
				Debug.Log(ex.InnerException);
			}
		}else if(found.Count > 1){
			Console.WriteLine("Which one? " + string.Join(", ", found.Select(f => f.Key.Name + "." + _Name)));
		}else{
			Console.WriteLine("Unknown command: " + _Name);
		}
	}

	/// <summary>
	/// Each visible control by name with what it shows, and each board as a grid of its tiles.
	/// </summary>
	public string Screen(){
		StringBuilder screen = new StringBuilder("----\n");
		foreach(dfControl root in Roots){
			Print(root, string.Empty, screen);
		}
		return screen.ToString();
	}

	void Print(dfControl _Control, string _Indent, StringBuilder _Screen){
		// IsVisible also reads false when the object or one of its ancestors is inactive; the
		// whole subtree is then skipped.
		if(!_Control.IsVisible){
			return;
		}
		_Screen.Append(_Indent + _Control.gameObject.name);
		if(_Control is dfLabel){
			_Screen.Append(": " + ((dfLabel)_Control).Text);
		}else if(_Control is dfButton){
			_Screen.Append(": " + ((dfButton)_Control).Text);
		}else if(_Control is dfTextbox){
			_Screen.Append(": [" + ((dfTextbox)_Control).Text + "]");
		}else if(_Control is dfProgressBar){
			_Screen.Append(": " + ((dfProgressBar)_Control).Value + "/" + ((dfProgressBar)_Control).MaxValue);
		}else if(_Control is dfSlicedSprite){
			_Screen.Append(": " + ((dfSlicedSprite)_Control).Color);
		}
		// Only the first tween component on the object is checked; for GamePanle_My that is its
		// dfTweenColor32, added before the group.
		dfTweenPlayableBase tween = _Control.GetComponent<dfTweenPlayableBase>();
		_Screen.AppendLine(tween != null && tween.IsPlaying ? " (playing)" : string.Empty);
		if(Boards.Contains(_Control)){
			foreach(string[] row in Board(_Control)){
				// An empty cell prints as ".", and each cell is padded to five characters.
				_Screen.AppendLine(_Indent + "  " + string.Join(" ", row.Select(t => (t ?? ".").PadLeft(5))));
			}
			// A board's children are its tiles, already shown in the grid, so they are not listed
			// again.
			return;
		}
		// Children print in ZOrder, which is the order AddControl stacked them.
		foreach(dfControl child in _Control.Controls.OrderBy(c => c.ZOrder)){
			Print(child, _Indent + "  ", _Screen);
		}
	}

	/// <summary>
	/// The visible tiles by row, placed by RelativePosition (10 + 115 a cell); where two share a
	/// cell, the one with the higher ZOrder.
	/// </summary>
	public static string[][] Board(dfControl _Board){
		string[][] rows = new string[4][]{ new string[4], new string[4], new string[4], new string[4] };
		// Tiles are taken from the lowest ZOrder up, so a later tile in the same cell overwrites
		// the earlier one; children that are not labels are left out.
		foreach(dfLabel tile in _Board.Controls.Where(c => c.IsVisible).OrderBy(c => c.ZOrder).OfType<dfLabel>()){
			// Row comes from y and column from x: a tile at (240, 125) lands in row (125 - 10) /
			// 115 = 1, column (240 - 10) / 115 = 2.
			rows[(int)(tile.RelativePosition.y - 10) / 115][(int)(tile.RelativePosition.x - 10) / 115] = tile.Text;
		}
		return rows;
	}
}
