// Stand-in for UnityEngine's legacy networking: Network, NetworkView, MasterServer and their types, never connected for now.
using System;

namespace UnityEngine
{
	public enum RPCMode { OthersBuffered = 5, AllBuffered = 6 }

	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, CreateSocketOrThreadFailure = -2 }

	public enum ConnectionTesterStatus
	{
		Error = -2,
		Undetermined = -1,
		PublicIPIsConnectable = 2,
		PublicIPPortBlocked = 3,
		PublicIPNoServerStarted = 4,
		LimitedNATPunchthroughPortRestricted = 5,
		LimitedNATPunchthroughSymmetric = 6,
		NATpunchthroughFullCone = 7,
		NATpunchthroughAddressRestrictedCone = 8
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute {}

	public struct NetworkPlayer
	{
		string ip, id;
		int portNumber;

		internal NetworkPlayer (string ipAddress, int port, string guid) { ip = ipAddress; portNumber = port; id = guid; }

		public string ipAddress { get { return ip; } }
		public int port { get { return portNumber; } }
		public string guid { get { return id; } }
	}

	public static class Network
	{
		public static string natFacilitatorIP = string.Empty;
		public static int natFacilitatorPort;
		public static string proxyIP = string.Empty;
		public static int proxyPort;
		public static bool useProxy;
		public static string connectionTesterIP = string.Empty;
		public static int connectionTesterPort;
		public static bool isMessageQueueRunning = true;

		public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1", 0, string.Empty); } }

		// No server starts and no connection is made, so no connection callback follows.
		public static NetworkConnectionError InitializeServer (int connections, int listenPort, bool useNat) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		public static NetworkConnectionError Connect (string IP, int remotePort) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect (string[] IPs, int remotePort) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect (string GUID) { return NetworkConnectionError.ConnectionFailed; }
		public static void Disconnect () {}

		public static bool HavePublicAddress () { return false; }
		public static ConnectionTesterStatus TestConnection () { return ConnectionTesterStatus.Undetermined; }
		public static ConnectionTesterStatus TestConnection (bool forceTest) { return ConnectionTesterStatus.Undetermined; }
		public static ConnectionTesterStatus TestConnectionNAT () { return ConnectionTesterStatus.Undetermined; }

		public static void SetSendingEnabled (int group, bool enabled) {}
		public static void SetLevelPrefix (int prefix) {}
	}

	public static class MasterServer
	{
		public static string ipAddress = string.Empty;
		public static int port;

		public static void UnregisterHost () {}
	}

	public class NetworkView : Behaviour
	{
		public int group;

		// Without a connection every view is this player's own.
		public bool isMine { get { return true; } }

		// Not connected: the call goes nowhere.
		public void RPC (string name, RPCMode mode, params object[] args) {}
	}
}
