// Stand-in for the phone's Bluetooth link, a device. Nothing here opens a link, so what is sent is
// only printed and closing has nothing to close.
public static class BluetoothLink
{
	public static void Send(byte[] _Data){
		System.Console.WriteLine("Bluetooth: " + System.Text.Encoding.ASCII.GetString(_Data));
	}

	public static void Close(){
	}
}
