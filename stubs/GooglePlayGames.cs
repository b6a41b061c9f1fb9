// Stand-in for Google Play Games (sign-in and real-time multiplayer), a service that can't be had
// here. Sign-in succeeds unless PLAYGAMES_SIGNIN is "cancel" (the user cancels it). A quick game
// meets another copy of the game on this machine through a loopback port (PLAYGAMES_PORT, default
// 26000): the first copy waits, the second joins, and messages go between them. Callbacks arrive on
// the main thread, within the frame loop.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static bool SignInCancelled = Environment.GetEnvironmentVariable("PLAYGAMES_SIGNIN") == "cancel";
		public static PlayGamesPlatform Instance { get; private set; }
		public readonly RealTimeMultiplayerClient RealTime = new RealTimeMultiplayerClient();

		public static void Activate(){
			Instance = Instance ?? new PlayGamesPlatform();
		}

		public void Authenticate(Action<bool> _Callback){
			PlayerLoop.Post(() => _Callback(!SignInCancelled));
		}

		public void SignOut(){
			RealTime.Leave();
		}
	}

	public class RealTimeMultiplayerClient
	{
		public static int Port = int.Parse(Environment.GetEnvironmentVariable("PLAYGAMES_PORT") ?? "26000");
		Room Current;

		class Room
		{
			public RealTimeMultiplayerListener Listener;
			public TcpListener Waiting;
			public TcpClient Peer;
			public volatile bool Left;

			public void Post(Action<RealTimeMultiplayerListener> _Callback){
				PlayerLoop.Post(() => { if(!Left) _Callback(Listener); });
			}
		}

		public void CreateQuickGame(uint _MinOpponents, uint _MaxOpponents, uint _Variant, RealTimeMultiplayerListener _Listener){
			Leave();
			Room room = Current = new Room { Listener = _Listener };
			new Thread(() => Play(room)) { IsBackground = true }.Start();
		}

		public void SendMessageToAll(bool _Reliable, byte[] _Data){
			try{
				BinaryWriter writer = new BinaryWriter(Current.Peer.GetStream());
				writer.Write(_Data.Length);
				writer.Write(_Data);
			}catch(Exception){
			}
		}

		internal void Leave(){
			if(Current != null){
				Current.Left = true;
				Current.Waiting?.Stop();
				Current.Peer?.Close();
			}
		}

		static void Play(Room _Room){
			try{
				_Room.Peer = Meet(_Room);
				if(_Room.Left){
					_Room.Peer.Close();
				}
			}catch(Exception){
				_Room.Post(l => l.OnRoomConnected(false));
				return;
			}
			_Room.Post(l => l.OnRoomSetupProgress(100));
			_Room.Post(l => l.OnRoomConnected(true));
			try{
				BinaryReader reader = new BinaryReader(_Room.Peer.GetStream());
				while(true){
					byte[] data = reader.ReadBytes(reader.ReadInt32());
					_Room.Post(l => l.OnRealTimeMessageReceived(true, "opponent", data));
				}
			}catch(Exception){
				_Room.Post(l => l.OnPeersDisconnected(new string[]{ "opponent" }));
			}
		}

		/// <summary>
		/// Joins the copy waiting on the port, else waits there for the next copy.
		/// </summary>
		static TcpClient Meet(Room _Room){
			for(int i = 0; ; i++){
				TcpClient client = new TcpClient();
				try{
					client.Connect(IPAddress.Loopback, Port);
					return client;
				}catch(SocketException){
					client.Dispose();
				}
				try{
					_Room.Waiting = new TcpListener(IPAddress.Loopback, Port);
					_Room.Waiting.Start();
					_Room.Post(l => l.OnRoomSetupProgress(0));
					return _Room.Waiting.AcceptTcpClient();
				}catch(SocketException) when(i < 10 && !_Room.Left){
					Thread.Sleep(100);
				}finally{
					_Room.Waiting.Stop();
				}
			}
		}
	}
}
