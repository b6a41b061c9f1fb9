/*
 * Tests of the AI board. Settled disables the AI and runs six frames at targetFrameRate 1 so tiles
 * still moving can finish, then restores 60 and re-enables it. One test lets the AI play until no
 * move is left. The other predicts each move as the first direction that changes the board, and
 * checks the one new 2 tile after each frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NpcTests
{
	/// <summary>
	/// Runs frames, with the AI board still, until its replaced tiles have left.
	/// </summary>
	static int[,] Settled(Example _Example){
		_Example.Npc.enabled = false;
		Application.targetFrameRate = 1;
		for(int i = 0; i < 6; i++){
			PlayerLoop.Frame();
		}
		Application.targetFrameRate = 60;
		_Example.Npc.enabled = true;
		return Play.Read(_Example.Npc.GamePanle_My);
	}

	[Fact]
	public void TheAIBoardPlaysByItselfUntilNoMoveIsLeft(){
		Example e = Play.Start();
		for(int i = 0; i < 60 && Play.CanMove(Play.Read(e.Npc.GamePanle_My)); i++){
			e.Command(string.Empty);
		}
		int[,] board = Settled(e);
		Assert.False(Play.CanMove(board));
		Assert.DoesNotContain(0, board.Cast<int>());
		Assert.Contains("\nGameMainNpc\n", e.Command(string.Empty));
	}

	[Fact]
	public void EachFrameTheAIBoardMakesOneMoveByTheRules(){
		Example e = Play.Start();
		int[,] board = Settled(e);
		while(Play.CanMove(board)){
			int merged;
			// The first of left, up, right and down that changes the board is taken as the AI's
			// move.
			string move = new[]{ "left", "up", "right", "down" }.First(m => !Play.Same(Play.Slide(board, m, out merged), board));
			int[,] expected = Play.Slide(board, move, out merged);
			PlayerLoop.Frame();
			board = Settled(e);
			// Exactly one cell may differ from the predicted slide, and it must be an empty cell
			// that now holds a 2.
			int[] added = Enumerable.Range(0, 16).Where(c => board[c / 4, c % 4] != expected[c / 4, c % 4]).ToArray();
			Assert.Single(added);
			Assert.Equal(0, expected[added[0] / 4, added[0] % 4]);
			Assert.Equal(2, board[added[0] / 4, added[0] % 4]);
		}
	}
}
