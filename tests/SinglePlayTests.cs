/*
 * Tests of single play. They check the title screen, a full game played by keys until no move is
 * left, and swipes. Every move goes through Play.Move, which compares the board with the predicted
 * slide and the single new 2 tile, and returns the merged sum that the score label must show.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SinglePlayTests
{
	[Fact]
	public void StartShowsTheTitleWithTheOpponentBoardBuiltHidden(){
		Example e = Play.Start();
		string screen = e.Command(string.Empty);
		Assert.Contains("Game_Title", screen);
		Assert.Contains("Caption: Single-Play", screen);
		Assert.DoesNotContain("Game_MY", screen);
		Assert.DoesNotContain("Game_NPC", screen);
		// All 16 cells of the opponent's board exist already but are hidden.
		Assert.Equal(16, e.Game.GameShowControl.GamePanle_My.Controls.Count(c => !c.IsVisible));
	}

	[Fact]
	public void KeysPlayAGameByTheRulesUntilGameOver(){
		Example e = Play.Start();
		e.Command("Singleplay");
		int[,] board = Play.Read(e.Game.GamePanle_My);
		Assert.Equal(new[]{ 2, 2 }, board.Cast<int>().Where(v => v > 0));
		Assert.False(e.Game.Game_UI.IsVisible);
		int score = 0;
		for(int turn = 0; Play.CanMove(Play.Read(e.Game.GamePanle_My)); turn++){
			Assert.False(e.Game.GameOver_My.IsVisible);
			// turn % 7 % 4 repeats left, right, up, down, left, right, up, so the moves don't fall
			// into a four-move cycle.
			string move = Play.Moves[turn % 7 % 4];
			score += Play.Move(e, e.Game.GamePanle_My, move, move);
			Assert.EndsWith("YOU : " + score, e.Game.MyScoreLabel.Text);
		}
		Assert.True(e.Game.GameOver_My.IsVisible);
		Assert.False(e.Game.GameStartStatus);
	}

	[Fact]
	public void ASwipeMovesTheBoardAsItsKeyDoes(){
		Example e = Play.Start();
		e.Command("Singleplay");
		foreach(string move in Play.Moves){
			Play.Move(e, e.Game.GamePanle_My, move, "swipe " + char.ToUpper(move[0]) + move.Substring(1));
		}
		GameTouch touch = PlayerLoop.Behaviours().OfType<GameTouch>().Single();
		// After the GameTouch is disabled and enabled again it still handles one swipe. Once its
		// object is destroyed, the second swipe is not logged, so the log shows exactly one "Left
		// : ".
		touch.enabled = false;
		touch.enabled = true;
		int start = Play.Log.ToString().Length;
		e.Command("swipe Left");
		Object.Destroy(touch.gameObject);
		e.Command("swipe Left");
		Assert.Single(Regex.Matches(Play.Log.ToString().Substring(start), "Left : "));
	}
}
