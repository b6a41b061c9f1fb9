using UnityEngine;

public class WIFIAPI : MonoBehaviour
{
	public NetworkView NetworkViewObj;
	public dfPanel MessagePanel;
	public dfLabel MessageLabel;
	public dfPanel MessagePanelClient;
	public dfTextbox ConnectIP;
	string MyIP;
	int MyAdress;
	/// <summary>
	/// Server and client must use the same port.
	/// </summary>
	int ConnectPort = 25000;

	private void OnEnable() {
		MessagePanel.IsVisible = false;
		MessagePanelClient.IsVisible = false;
		// MyIP stays null until OnServerInitialized or JoinRoom sets it.
		MessageLabel.Text = MyIP;
		// Only the last octet is typed, and 0 to 255 fits in three digits.
		ConnectIP.MaxLength = 3;
	}

	//  server 發生的事
	void OnServerInitialized(NetworkPlayer server)
	{
		MyIP = server.ipAddress;		
		MessagePanel.IsVisible = true;
		// Shows only the last octet as the server number, so a.b.c.23 shows 23.
		MessageLabel.Text = MyIP.Split('.')[3];
	}
	/// <summary>
	/// Non-numeric input or a number above 255 restores the last accepted number and steps the cursor
	/// back one place. Empty input or 0 clears the box and sets MyAdress to 0.
	/// </summary>
	public void OnChange(){
		int NewAdress;
		bool TryError = false;
		try{
			NewAdress = (ConnectIP.Text!=string.Empty)? byte.Parse(ConnectIP.Text):0;
		}catch{
			TryError = true;
			NewAdress = MyAdress;
		}

		if (NewAdress == 0) {
			ConnectIP.Text = string.Empty;
		} else {
			int CursorIndex = ConnectIP.CursorIndex;
			if (TryError) {
				Debug.Log ("_error _input:" + NewAdress);
				ConnectIP.Text = NewAdress.ToString ();
				ConnectIP.CursorIndex = CursorIndex - 1;
			}
		}
		
		MyAdress = NewAdress;
		
	}
	public void CreateRoom(){
		NetworkViewObj.enabled = true;
		Network.Disconnect ();
		// Allows up to 32 connections without NAT punchthrough; any earlier session is closed
		// first.
		Network.InitializeServer (32, ConnectPort, false);
	}
	public void JoinRoom(){
		if (MyAdress > 0) {
						MyIP = Network.player.ipAddress;
						string[] _ip = MyIP.Split ('.');
						// Assumes both devices share the first three octets: own address a.b.c.7
						// with 23 typed gives a.b.c.23.
						string _join_ip = _ip [0] + "." + _ip [1] + "." + _ip [2] + "." + MyAdress.ToString ();
						NetworkViewObj.enabled = true;
						Network.Disconnect ();
						// Only a rejected address skips the waiting panel. Later failures arrive
						// in OnFailedToConnect.
						if (Network.Connect (_join_ip, ConnectPort) != NetworkConnectionError.IncorrectParameters) {
								MessagePanelClient.IsVisible = true;
						}
				}
	}
	public void Logout(){
		Network.Disconnect ();
		NetworkViewObj.enabled = false;
		MessagePanel.IsVisible = false;
		MessagePanelClient.IsVisible = false;
	}
	
	void OnFailedToConnect(NetworkConnectionError error)
	{
		Debug.Log("Can't connect to the WIFIAPI");
		Logout();
	}
	void OnDisconnectedFromServer(NetworkDisconnection info) {
		Debug.Log("OnFailedToConnect WIFIAPI");
	}
}
