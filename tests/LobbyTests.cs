/*
 * Tests of the WiFi lobby and the Bluetooth panel. Each test builds a fresh scene with Play.Start,
 * types commands into it and checks the printed screen or the visibility of controls. Where a room
 * needs another side, a second game process (Copy) creates or joins it. Commands in that process
 * are typed through Copy.Until, which waits for the expected text.
 */
using Xunit;

public class LobbyTests
{
	[Fact]
	public void WIFIUIShowShowsThePanelWithItsMessagePanelsHidden(){
		Example e = Play.Start();
		string screen = e.Command("WIFIUIShow");
		Assert.Contains("  WIFIUI\n", screen);
		Assert.DoesNotContain("MessagePanel", screen);
	}

	[Fact]
	public void CreateRoomShowsTheServerNumber(){
		Example e = Play.Start();
		e.Command("WIFIUIShow");
		// The first room shows server number 1, and the test then logs out of that room.
		Assert.Contains("    MessagePanel\n      Caption: Server Number\n      MessageLabel: 1\n", e.Command("CreateRoom"));
		e.Command("WIFIAPI.Logout");
	}

	[Fact]
	public void TheServerNumberBoxKeepsDigitsOnly(){
		Example e = Play.Start();
		e.Command("WIFIUIShow");
		// Each command types into the server number box. "0" into the empty box leaves it empty,
		// "4x" keeps only the 4, "2" makes [42], and "." is dropped, so the box stays [42].
		Assert.Contains("ConnectIP: []", e.Command("type 0"));
		Assert.Contains("ConnectIP: [4]", e.Command("type 4x"));
		Assert.Contains("ConnectIP: [42]", e.Command("type 2"));
		Assert.Contains("ConnectIP: [42]", e.Command("type ."));
	}

	[Fact]
	public void JoinRoomWaitsInARoomAndLeavesWhereNoneIs(){
		using(Copy copy = new Copy()){
			copy.Until("WIFIUIShow", "WIFIUI");
			copy.Until("CreateRoom", "MessageLabel: 1");
			Example e = Play.Start();
			e.Command("WIFIUIShow");
			e.Command("type 1");
			e.Command("JoinRoom");
			// While the copy's room 1 is open, the client panel stays visible over eight more
			// frames.
			for(int i = 0; i < 8; i++){
				Assert.True(e.Game.Wifiapi.MessagePanelClient.IsVisible);
				e.Command(string.Empty);
			}
			e.Command("WIFIAPI.Logout");
		}
		// With the copy killed, joining server number 5 fails. The panel closes within
		// Play.Until's 20-second limit, and the log names the failure.
		Example where = Play.Start();
		where.Command("type 5");
		where.Command("JoinRoom");
		Play.Until(where, () => !where.Game.Wifiapi.MessagePanelClient.IsVisible);
		Assert.Contains("Can't connect to the WIFIAPI", Play.Log.ToString());
		// An empty box, and a number such as 999, are refused at once: the client panel is not
		// visible right after JoinRoom.
		Example wrong = Play.Start();
		wrong.Command("JoinRoom");
		Assert.False(wrong.Game.Wifiapi.MessagePanelClient.IsVisible);
		wrong.Command("type 999");
		wrong.Command("JoinRoom");
		Assert.False(wrong.Game.Wifiapi.MessagePanelClient.IsVisible);
	}

	[Fact]
	public void LogoutClosesTheRoomAndGameTitleHidesThePanel(){
		Example e = Play.Start();
		e.Command("WIFIUIShow");
		e.Command("CreateRoom");
		// The copy joins room 1 made by this scene. Logging out here hides the message panel, and
		// the copy's join then ends with OnFailedToConnect.
		using(Copy copy = new Copy()){
			copy.Until("WIFIUIShow", "WIFIUI");
			copy.Until("type 1", "ConnectIP: [1]");
			copy.Until("JoinRoom", "MessagePanelClient");
			Assert.DoesNotContain("MessagePanel", e.Command("WIFIAPI.Logout"));
			copy.Until(string.Empty, since => copy.Text.Contains("OnFailedToConnect WIFIAPI"));
		}
		Assert.DoesNotContain("WIFIUI", e.Command("GameTitle"));
	}

	[Fact]
	public void BluetoothUIShowShowsThePanelUntilGameTitle(){
		Example e = Play.Start();
		// The Bluetooth panel opens straight from the title without WIFIUIShow, and GameTitle
		// removes it.
		Assert.Contains("  BluetoothUI\n    JoinRoomCaption:  Join Room\n", e.Command("BluetoothUIShow"));
		Assert.DoesNotContain("BluetoothUI", e.Command("GameTitle"));
	}
}
