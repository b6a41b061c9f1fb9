/*
 * Tests of the title screen. They check captions and the flag under a Japanese locale in a second
 * process, the sound setting kept in the PlayerPrefs file across a rebuilt scene, the reset done
 * by GameTitle and its random promo animation, the promo link, and the flash and end tweens of a
 * game.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void CaptionsAndTheFlagFollowTheDevicesCountry(){
		// Under LANG=ja_JP the title, the server number caption and the score label's flag are
		// Japanese. Play.Start's LANG=C gives English and the play_Training sprite.
		using(Copy copy = new Copy("LANG=ja_JP.UTF-8")){
			copy.Until(string.Empty, "Caption: シングルプレイ");
			copy.Until("WIFIUIShow", "InputCaption: 入力サーバ番号:");
			copy.Until("Singleplay", "MyScoreLabel: [sprite \"JP\"]    YOU : 0");
		}
		Example e = Play.Start();
		Assert.Contains("Caption: Single-Play", Play.Log.ToString());
		e.Command("Singleplay");
		Assert.Equal("[sprite \"play_Training\"]    YOU : 0", e.Game.MyScoreLabel.Text);
	}

	[Fact]
	public void TheSoundSettingHoldsAfterARestart(){
		Example e = Play.Start();
		Assert.Equal("[sprite \"Sound_Open\"]", e.Game.SoundSwitchButton.Text);
		e.Command("SoundSwitch");
		Assert.Equal("[sprite \"Sound_Mute\"]", e.Game.SoundSwitchButton.Text);
		// The scene is rebuilt without Play.Start, so the PlayerPrefs file and the mute setting
		// stay. Moves made while muted must log no " plays".
		e = Example.Build();
		e.Command(string.Empty);
		e.Command("Singleplay");
		foreach(string move in Play.Moves){
			e.Command(move);
		}
		Assert.Equal("[sprite \"Sound_Mute\"]", e.Game.SoundSwitchButton.Text);
		Assert.DoesNotContain(" plays", Play.Log.ToString());
		e.Command("SoundSwitch");
		Assert.Contains("Audio: Audio_Music plays", Play.Log.ToString());
		// After sound is turned back on, the prefs file holds only SoundOn=1.
		Assert.Equal("SoundOn=1", File.ReadAllText(PlayerPrefs.FilePath).Trim());
	}

	[Fact]
	public void GameTitleClearsTheBoardAndShowsTheTitle(){
		Example e = Play.Start();
		e.Command("Singleplay");
		e.Command("left");
		string screen = e.Command("GameTitle");
		Assert.Contains("Game_Title", screen);
		Assert.DoesNotContain("Game_MY", screen);
		Assert.Empty(e.Game.GamePanle_My.Controls);
		Assert.Contains("Audio: Audio_Music stops", Play.Log.ToString());
		Color32 bg = e.Game.GameBG.Color;
		// Each colour channel of the title background lies between 7 and 129.
		Assert.All(new[]{ bg.r, bg.g, bg.b }, c => Assert.InRange(c, 7, 129));
		// The promo sprite plays at random: across 200 returns to the title it must play between
		// 15 and 70 times.
		int promos = Enumerable.Range(0, 200).Count(i => e.Command("GameTitle").Contains("Ad01Sprite: #FFFFFF (playing)"));
		Assert.InRange(promos, 15, 70);
	}

	[Fact]
	public void ThePromoLinkSendsTheEventAndOpensTheMarket(){
		Example e = Play.Start();
		e.Command("ADDirectLink");
		Assert.Contains("GA event: AD01\nOpenURL: market://details?id=com.ixvirex.tank.android", Play.Log.ToString());
	}

	[Fact]
	public void TheScreenFlashesAtAGamesStartAndTheEndTweensRestart(){
		Example e = Play.Start();
		Assert.Contains("GamePanle_My (playing)", e.Command("Singleplay"));
		Assert.Contains("GameOver_My (playing)", e.Command("Surrender"));
		e.Command("Singleplay");
		e.Command(string.Empty);
		// A second game replays the GameOver tween, so the end tweens restart each game.
		Assert.Contains("GameOver_My (playing)", e.Command("Surrender"));
	}
}
