/*
 * Tests of a two-player Google Play match between this scene and a second game process. Match
 * finds a free loopback port and gives it to RealTimeMultiplayerClient here and to the copy
 * through PLAYGAMES_PORT. It signs in and waits here, then starts Multiplayer in the copy and
 * waits until both sides show the game. Each test plays through commands here and reads the copy's
 * printed screen, then ends with GameTitle and kills the copy.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GooglePlayGames;
using Xunit;

/// <summary>
/// A Google Play match between the scene here and a copy of the game in a process of its own.
/// </summary>
public class MatchTests
{
	static Example Match(out Copy _Copy){
		// Port 0 lets the system pick a free port. The listener is stopped at once, so the port is
		// free again for the match.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		RealTimeMultiplayerClient.Port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Example e = Play.Start();
		e.Game.Multiplayer();
		Assert.Equal("Login...", e.Game.GoogleUI_Label.Text);
		Play.Until(e, () => e.Game.GoogleUI_Label.Text == "Wait Players...");
		Assert.Contains("GoogleLoginSuccess\nConnect\n", Play.Log.ToString());
		// The copy runs with a Japanese locale, so the JP flag on this side's opponent label
		// (checked below) shows that the copy's data arrived.
		_Copy = new Copy("LANG=ja_JP.UTF-8", "PLAYGAMES_PORT=" + RealTimeMultiplayerClient.Port);
		_Copy.Until("Multiplayer", "Game_NPC");
		Play.Until(e, () => e.Game.GoogleUI_Label.Text == "Start Game" && e.Game.NpcScoreLabel.Text.StartsWith("[sprite \"JP\"]"));
		return e;
	}

	[Fact]
	public void ACancelledSignInConnectsToNoGame(){
		// SignInCancelled is static, so the finally block resets it before later tests sign in.
		PlayGamesPlatform.SignInCancelled = true;
		try{
			Example e = Play.Start();
			e.Command("Multiplayer");
			Assert.False(e.Game.GoogleUI_Panel.IsVisible);
			Assert.DoesNotContain("\nConnect\n", Play.Log.ToString());
		}finally{
			PlayGamesPlatform.SignInCancelled = false;
		}
	}

	[Fact]
	public void MultiplayerInBothCopiesStartsAGame(){
		Copy copy;
		Example e = Match(out copy);
		using(copy){
			Assert.True(e.Game.Game_MY.IsVisible && e.Game.Game_NPC.IsVisible);
			// Both this board and its mirror in GameShowControl start with exactly two 2 tiles.
			Assert.Equal(new[]{ 2, 2 }, Play.Read(e.Game.GamePanle_My).Cast<int>().Where(v => v > 0));
			Assert.Equal(new[]{ 2, 2 }, Play.Read(e.Game.GameShowControl.GamePanle_My).Cast<int>().Where(v => v > 0));
			e.Command("GameTitle");
		}
	}

	[Fact]
	public void EachBoardAndScoreIsMirroredOnTheOtherCopy(){
		Copy copy;
		Example e = Match(out copy);
		using(copy){
			int score = 0;
			// The loop runs until a move merges something, cycling left, right, up, down. The
			// printed board and score must then appear on the copy's Game_NPC panel.
			for(int turn = 0; score == 0; turn++){
				score += Play.Move(e, e.Game.GamePanle_My, Play.Moves[turn % 4], Play.Moves[turn % 4]);
			}
			string board = Play.Grid(e.Command(string.Empty), "Game_MY");
			copy.Until(string.Empty, "Game_NPC\n  GamePanle_My\n" + board + "\n  NpcScoreLabel: [sprite \"play_Training\"] Player : " + score + "\n");
			e.Command("GameTitle");
		}
	}

	[Fact]
	public void AFullSkillBarAttacksAndAnAttackOnAFullBoardLoses(){
		Copy copy;
		Example e = Match(out copy);
		using(copy){
			// turn % 7 % 4 gives the indices 0,1,2,3,0,1,2 for turns 0 to 6, so the order left,
			// right, up, down, left, right, up repeats every seven turns. The loop stops once the
			// log shows an attack.
			for(int turn = 0; !Play.Log.ToString().Contains(", AttackNumber:1"); turn++){
				Assert.True(e.Game.GameStartStatus);
				e.Command(Play.Moves[turn % 7 % 4]);
			}
			// The attack shows on the copy's own board as a 64, 128 or 256 tile.
			copy.Until(string.Empty, screen => screen.Contains("Game_MY") && Regex.IsMatch(Play.Grid(screen, "Game_MY"), " (64|128|256)\\b"));
			// At most 17 received attacks fill this board with no empty cell and end the game
			// here, and the copy then shows its win.
			for(int i = 0; i < 17 && !e.Game.GameOver_My.IsVisible; i++){
				e.Game.GameReceive("atk");
			}
			Assert.True(e.Game.GameOver_My.IsVisible);
			Assert.DoesNotContain(0, Play.Read(e.Game.GamePanle_My).Cast<int>());
			copy.Until(string.Empty, "YouWin_My");
			e.Command("GameTitle");
		}
	}

	[Fact]
	public void SurrenderLosesHereAndTheOtherCopyQuittingWinsThere(){
		Copy copy;
		Example e = Match(out copy);
		using(copy){
			// First the copy surrenders and this side wins. Then a fresh match is started, and
			// killing the copy's process also gives this side the win.
			copy.Until("Surrender", "GameOver_My");
			Play.Until(e, () => e.Game.YouWin_My.IsVisible);
			Assert.False(e.Game.GameOver_My.IsVisible);
			e.Command("GameTitle");
		}
		e = Match(out copy);
		copy.Dispose();
		Play.Until(e, () => e.Game.YouWin_My.IsVisible);
		e.Command("GameTitle");
	}

	[Fact]
	public void AfterAMatchGameTitleSignsOutAndBothMeetAgain(){
		Copy copy;
		Example e = Match(out copy);
		using(copy){
			e.Command("GameTitle");
			copy.Until("GameTitle", "Game_Title");
			// GameTitle signs this side out of Google, and a second Multiplayer then finds the
			// copy again.
			Assert.False(e.Game.GoogleApi.GoogleActive);
			e.Command("Multiplayer");
			copy.Until("Multiplayer", "Game_NPC");
			Play.Until(e, () => e.Game.GoogleUI_Label.Text == "Start Game");
			e.Command("GameTitle");
		}
	}
}
