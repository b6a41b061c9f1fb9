using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene as the example builds it, and the sliding rule the boards keep.
/// </summary>
public static class Play
{
	/// <summary>
	/// What the game printed since the scene was built.
	/// </summary>
	public static StringWriter Log;

	public static Example Start(){
		Environment.SetEnvironmentVariable("LANG", "C");
		Console.SetOut(Log = new StringWriter());
		PlayerPrefs.FilePath = Path.GetTempFileName();
		File.Delete(PlayerPrefs.FilePath);
		Example example = Example.Build();
		example.Command(string.Empty);
		return example;
	}

	/// <summary>
	/// Lets the frames run until the condition holds, for at most 20 seconds.
	/// </summary>
	public static void Until(Example _Example, Func<bool> _Condition){
		for(Stopwatch watch = Stopwatch.StartNew(); !_Condition() && watch.Elapsed.TotalSeconds < 20; Thread.Sleep(50)){
			_Example.Command(string.Empty);
		}
		Xunit.Assert.True(_Condition());
	}

	/// <summary>
	/// The rows of the board under the named panel, in the last screen of the text.
	/// </summary>
	public static string Grid(string _Screen, string _Panel){
		return string.Join("\n", _Screen.Substring(_Screen.LastIndexOf(_Panel + "\n  GamePanle_My")).Split('\n').Skip(2).Take(4));
	}

	public static int[,] Read(dfControl _Board){
		string[][] rows = Example.Board(_Board);
		int[,] board = new int[4,4];
		for(int y = 0; y < 4; y++){
			for(int x = 0; x < 4; x++){
				board[y,x] = rows[y][x] == null ? 0 : int.Parse(rows[y][x]);
			}
		}
		return board;
	}

	/// <summary>
	/// Each line slides toward the move's side and equal neighbours merge, a merged tile not again.
	/// </summary>
	public static int[,] Slide(int[,] _Board, string _Move, out int _Merged){
		int[,] board = (int[,])_Board.Clone();
		_Merged = 0;
		for(int i = 0; i < 4; i++){
			Func<int,int[]> cell = k => _Move == "left" ? new[]{ i, k } : _Move == "right" ? new[]{ i, 3 - k } : _Move == "up" ? new[]{ k, i } : new[]{ 3 - k, i };
			List<int> values = Enumerable.Range(0, 4).Select(k => _Board[cell(k)[0], cell(k)[1]]).Where(v => v > 0).ToList();
			List<int> line = new List<int>();
			for(int j = 0; j < values.Count; j++){
				if(j + 1 < values.Count && values[j] == values[j + 1]){
					line.Add(values[j] * 2);
					_Merged += values[j] * 2;
					j++;
				}else{
					line.Add(values[j]);
				}
			}
			for(int k = 0; k < 4; k++){
				board[cell(k)[0], cell(k)[1]] = k < line.Count ? line[k] : 0;
			}
		}
		return board;
	}

	/// <summary>
	/// Gives the command for the move on the board and checks that the board then shows the slide,
	/// with one new 2 where something moved. Returns the sum of the merged tiles.
	/// </summary>
	public static int Move(Example _Example, dfControl _Board, string _Move, string _Command){
		int[,] board = Read(_Board);
		int merged;
		int[,] expected = Slide(board, _Move, out merged);
		_Example.Command(_Command);
		int[,] after = Read(_Board);
		int[] changed = Enumerable.Range(0, 16).Where(c => after[c / 4, c % 4] != expected[c / 4, c % 4]).ToArray();
		if(Same(expected, board)){
			Xunit.Assert.Empty(changed);
		}else{
			Xunit.Assert.Single(changed);
			Xunit.Assert.Equal(0, expected[changed[0] / 4, changed[0] % 4]);
			Xunit.Assert.Equal(2, after[changed[0] / 4, changed[0] % 4]);
		}
		return merged;
	}

	public static bool Same(int[,] _A, int[,] _B){
		return _A.Cast<int>().SequenceEqual(_B.Cast<int>());
	}

	public static readonly string[] Moves = { "left", "right", "up", "down" };

	public static bool CanMove(int[,] _Board){
		int merged;
		return Moves.Any(m => !Same(Slide(_Board, m, out merged), _Board));
	}
}

/// <summary>
/// A copy of the game started in a process of its own, with typed input.
/// </summary>
public class Copy : IDisposable
{
	readonly Process Process;
	readonly StringBuilder Output = new StringBuilder();

	public Copy(params string[] _Settings){
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll")){
			RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
		info.Environment["LANG"] = "C";
		info.Environment["PLAYERPREFS"] = Path.GetTempFileName();
		foreach(string setting in _Settings){
			info.Environment[setting.Split('=')[0]] = setting.Split('=')[1];
		}
		Process = Process.Start(info);
		Process.OutputDataReceived += (sender, line) => { lock(Output){ Output.AppendLine(line.Data); } };
		Process.BeginOutputReadLine();
	}

	public string Text {
		get { lock(Output){ return Output.ToString(); } }
	}

	/// <summary>
	/// Types the command, then empty lines until the text shows; returns what came after the command.
	/// </summary>
	public string Until(string _Command, string _Text){
		return Until(_Command, since => since.Contains(_Text));
	}

	public string Until(string _Command, Func<string,bool> _Shows){
		int start = Text.Length;
		Process.StandardInput.WriteLine(_Command);
		for(Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 20; Thread.Sleep(100)){
			string since = Text.Substring(start);
			if(_Shows(since)){
				return since;
			}
			Process.StandardInput.WriteLine();
		}
		throw new Xunit.Sdk.XunitException("Not shown after " + _Command + ":\n" + Text.Substring(start));
	}

	public void Dispose(){
		Process.Kill();
		Process.WaitForExit();
	}
}
