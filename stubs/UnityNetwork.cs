// Stand-in for Unity's networking (Network, NetworkView), part of the engine: a server listens on
// this machine's address (NETWORK_IP, default 127.0.0.1) and a client connects to one, over TCP.
// Its messages go to every behaviour in the scene, within the frame loop.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, IncorrectParameters = -5, ConnectionFailed = 15, CreateSocketOrThreadFailure = -2 }

	public enum NetworkDisconnection { LostConnection = 20 }

	public struct NetworkPlayer
	{
		public string ipAddress;
	}

	public class NetworkView : Behaviour
	{
	}

	public static class Network
	{
		public static string Address = System.Environment.GetEnvironmentVariable("NETWORK_IP") ?? "127.0.0.1";
		static TcpListener Server;
		static TcpClient Client;
		static readonly List<TcpClient> Accepted = new List<TcpClient>();

		public static NetworkPlayer player {
			get { return new NetworkPlayer { ipAddress = Address }; }
		}

		/// <summary>
		/// _UseNat is ignored here and clients the thread accepts raise no OnPlayerConnected
		/// message, unlike Unity, which can use NAT punchthrough and sends OnPlayerConnected on the
		/// server.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int _Connections, int _Port, bool _UseNat){
			TcpListener server = new TcpListener(IPAddress.Parse(Address), _Port);
			try{
				server.Start(_Connections);
			}catch(SocketException){
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			Server = server;
			PlayerLoop.Post(() => PlayerLoop.SendMessage("OnServerInitialized", player));
			new Thread(() => {
				try{
					while(true){
						TcpClient client = server.AcceptTcpClient();
						lock(Accepted){
							Accepted.Add(client);
						}
					}
				}catch(System.Exception){
				}
			}){ IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// A successful connection sends no OnConnectedToServer message in this stub, unlike Unity,
		/// which sends it to the client.
		/// </summary>
		public static NetworkConnectionError Connect(string _IP, int _RemotePort){
			IPAddress address;
			if(!IPAddress.TryParse(_IP, out address)){
				return NetworkConnectionError.IncorrectParameters;
			}
			TcpClient client = Client = new TcpClient();
			new Thread(() => {
				try{
					client.Connect(address, _RemotePort);
				}catch(SocketException){
					PlayerLoop.Post(() => { if(Client == client) PlayerLoop.SendMessage("OnFailedToConnect", NetworkConnectionError.ConnectionFailed); });
					return;
				}
				try{
					while(client.GetStream().Read(new byte[256], 0, 256) > 0){
					}
				}catch(System.Exception){
				}
				PlayerLoop.Post(() => { if(Client == client) PlayerLoop.SendMessage("OnDisconnectedFromServer", NetworkDisconnection.LostConnection); });
			}){ IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// Closes the server with its connections, or the client's connection.
		/// </summary>
		public static void Disconnect(){
			if(Server != null){
				Server.Stop();
				Server = null;
			}
			lock(Accepted){
				Accepted.ForEach(c => c.Close());
				Accepted.Clear();
			}
			if(Client != null){
				Client.Close();
				Client = null;
			}
		}
	}
}
