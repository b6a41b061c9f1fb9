using UnityEngine;

/// <summary>
/// The Bluetooth counterpart of GoogleAPI: messages go to the Bluetooth link as ASCII.
/// </summary>
public class BluetoothAPI : MonoBehaviour
{
	public bool BluetoothActive;

	public void Send(string _message)
	{
		BluetoothLink.Send(System.Text.Encoding.ASCII.GetBytes(_message));
	}

	public void Logout(){
		BluetoothLink.Close();
		BluetoothActive = false;
	}
}
