/*
 * Wraps Google Play Games real-time multiplayer for GameMain. Start activates the platform, Login
 * authenticates, and Connect opens a quick game; after that, the listener callbacks report setup
 * progress, connection and disconnection back to GameMain. GoogleActive turns true on a connected
 * room or connected peers, and false on peer disconnect or logout. Messages travel as ASCII
 * strings through Send and OnRealTimeMessageReceived.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

public class GoogleAPI : MonoBehaviour , RealTimeMultiplayerListener
{
	public bool GoogleActive;
	GameMain Main;
	System.Action<bool> mAuthCallback;
	
	// Use this for initialization
	void Start () 
	{
		Main  = gameObject.GetComponent<GameMain>();
		GooglePlayGames.PlayGamesPlatform.Activate();
		GoogleActive = false;
	}

	public void OnRoomSetupProgress(float percent)
	{
		Debug.Log ("OnRoomSetupProgress:" + percent);
		Main .Connecting(percent);
	}
	
	public void OnRoomConnected(bool success)
	{
		Debug.Log ("OnRoomConnected:"+success);
		if (success) {
			GoogleActive = true;
			Main.ConnectSuccess();
		} else {
			// A failed room connection takes the same GoogleBack path as a failed login.
			Main.GoogleBack();
		}
	}
	
	public void OnLeftRoom()
	{
		Debug.Log ("OnLeftRoom");
	}
	
	/// <summary>
	/// Raises the peers connected event.
	/// </summary>
	/// <param name="participantIds">Participant identifiers.</param>
	public void OnPeersConnected(string[] participantIds)
	{
		Debug.Log ("OnPeersConnected");
		GoogleActive = true;
	}
	
	public void OnPeersDisconnected(string[] participantIds)
	{
		Debug.Log ("OnPeersDisconnected");
		GoogleActive = false;
		Main.Disconnection();
	}
	
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		// The sender and reliability are dropped; GameMain receives only the decoded text.
		Main.GameReceive(GetString(data));
	}
	
	#region Api

	//建立GooGle Chanel

	public void Login (){
		Debug.Log ("Login");
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(GoogleLoginSuccess);
	}
	void GoogleLoginSuccess(bool success){
		Debug.Log ("GoogleLoginSuccess");
		if (success) {
			Main.LoginSuccess();
		} else {
			Main.GoogleBack();
		}
	}
	public void Logout(){
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
		GoogleActive = false;
	}

	public void Connect()
	{
		Debug.Log ("Connect");
		// Asks for at least and at most one opponent with variant 0, and this object receives the
		// room callbacks.
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, this);
	}
	
	public void Send(bool _reliable, string _message)
	{
		byte[] c = GetBytes (_message);
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.SendMessageToAll(_reliable, c);
	}
	
	private byte[] GetBytes(string str)
	{
		// ASCII encoding turns each non-ASCII character into '?', so messages should stay within
		// ASCII.
		return System.Text.Encoding.ASCII.GetBytes(str);
	}
	
	private string GetString(byte[] bytes)
	{
		return System.Text.Encoding.ASCII.GetString(bytes);
	}
	#endregion

}
