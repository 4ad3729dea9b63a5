// Stand-in for UnityEngine's legacy networking: Network, NetworkView, RPCs and MasterServer, between game processes over TCP on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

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

	// The server listens on 127.0.0.1 and every client is one TCP connection to it. A frame on the wire is
	// an int32 length, then a kind byte and: for 'r' (an RPC) view path, RPC name (BinaryWriter strings), mode
	// byte, argument count byte, and each argument as a tag byte ('s' string, 'i' int, 'f' float, 'b' int32
	// length + bytes) and its value; for 'n' (Network.Instantiate) the prefab's name, position, rotation, view
	// count and each view's id; for 'v' (a view's observed transform) the view's id, position and rotation.
	// Sockets are read on background threads; everything they bring is handled on the main thread, in
	// order, by the engine's networkStep, and waits while isMessageQueueRunning is false.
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

		class Peer { public TcpClient socket; public BinaryWriter writer; public NetworkPlayer player; public bool open = true; }
		class Message { public Peer peer; public string callback; public object value; public byte[] frame; public bool closed; }

		static TcpListener listener;
		static List<Peer> peers = new List<Peer>();
		static List<byte[]> buffered = new List<byte[]>();
		static ConcurrentQueue<Message> inbox = new ConcurrentQueue<Message>();
		static HashSet<int> mutedGroups = new HashSet<int>();
		// The views made by Network.Instantiate, here or by another player: only they have an id to send their transform by.
		static List<NetworkView> synced = new List<NetworkView>();
		static int localPort, levelPrefix, lastViewID;
		static string localGuid = Environment.ProcessId.ToString();

		public static bool isServer { get { return listener != null; } }
		public static bool isClient { get { return listener == null && peers.Count > 0; } }
		public static NetworkPlayer[] connections
		{
			get
			{
				NetworkPlayer[] list = new NetworkPlayer[peers.Count];
				for (int i = 0; i < list.Length; i++) list[i] = peers[i].player;
				return list;
			}
		}
		public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1", localPort, localGuid); } }

		public static NetworkConnectionError InitializeServer (int connections, int listenPort, bool useNat)
		{
			try
			{
				listener = new TcpListener(IPAddress.Loopback, listenPort);
				listener.Start();
			}
			catch (SocketException)
			{
				listener = null;
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			localPort = listenPort;
			Engine.networkStep = Step;
			Post(null, "OnServerInitialized", player);
			return NetworkConnectionError.NoError;
		}

		// Only loopback addresses are contacted; any other address counts as a failed attempt. The
		// addresses are tried in turn and the first that answers is the server.
		public static NetworkConnectionError Connect (string IP, int remotePort) { return Connect(new string[] { IP }, remotePort); }
		public static NetworkConnectionError Connect (string[] IPs, int remotePort)
		{
			Engine.networkStep = Step;
			foreach (string ip in IPs)
			{
				IPAddress address;
				if (!IPAddress.TryParse(ip, out address) || !IPAddress.IsLoopback(address)) continue;
				TcpClient socket = new TcpClient(address.AddressFamily);
				try { socket.Connect(address, remotePort); }
				catch (SocketException) { socket.Close(); continue; }
				localPort = ((IPEndPoint)socket.Client.LocalEndPoint).Port;
				Open(socket, false);
				return NetworkConnectionError.NoError;
			}
			Post(null, "OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}
		// A GUID connection goes through the NAT facilitator, which is never contacted here.
		public static NetworkConnectionError Connect (string GUID)
		{
			Engine.networkStep = Step;
			Post(null, "OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect ()
		{
			if (!isServer && !isClient) return;
			if (listener != null) listener.Stop();
			listener = null;
			foreach (Peer p in peers) Close(p);
			peers.Clear();
			buffered.Clear();
			Broadcast("OnDisconnectedFromServer", null);
		}

		// Peers on this machine reach each other directly, with no NAT between them.
		public static bool HavePublicAddress () { return true; }
		public static ConnectionTesterStatus TestConnection () { return ConnectionTesterStatus.PublicIPIsConnectable; }
		public static ConnectionTesterStatus TestConnection (bool forceTest) { return ConnectionTesterStatus.PublicIPIsConnectable; }
		public static ConnectionTesterStatus TestConnectionNAT () { return ConnectionTesterStatus.PublicIPIsConnectable; }

		// While a group's sending is off, RPCs of its views are not sent (local calls still happen).
		public static void SetSendingEnabled (int group, bool enabled) { if (enabled) mutedGroups.Remove(group); else mutedGroups.Add(group); }
		public static void SetLevelPrefix (int prefix) { levelPrefix = prefix; }

		// The copy made here is this player's; the others make theirs from the prefab that the host registered
		// under the same name, and each view keeps one id on every side.
		public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			GameObject copy = (GameObject)Object.Instantiate(prefab, position, rotation);
			NetworkView[] views = copy.GetComponentsInChildren<NetworkView>();
			BinaryWriter w = Frame('n');
			w.Write(prefab.name);
			Write(w, position, rotation);
			w.Write((byte)views.Length);
			foreach (NetworkView view in views)
			{
				view.id = localGuid + ":" + (++lastViewID);
				w.Write(view.id);
			}
			synced.AddRange(views);
			if (!mutedGroups.Contains(group)) Relay(null, ((MemoryStream)w.BaseStream).ToArray(), true);
			return copy;
		}

		// A new connection: the server sends it the buffered RPCs. Its callback is queued before its reader
		// starts, so it comes before anything the connection brings.
		static void Open (TcpClient socket, bool accepted)
		{
			socket.NoDelay = true;
			Peer p = new Peer();
			p.socket = socket;
			p.writer = new BinaryWriter(socket.GetStream());
			IPEndPoint remote = (IPEndPoint)socket.Client.RemoteEndPoint;
			p.player = new NetworkPlayer(remote.Address.ToString(), remote.Port, string.Empty);
			peers.Add(p);
			if (accepted) foreach (byte[] frame in buffered) Write(p, frame);
			if (accepted) Post(p, "OnPlayerConnected", p.player);
			else Post(p, "OnConnectedToServer", null);
			Thread reader = new Thread(() => Read(p));
			reader.IsBackground = true;
			reader.Start();
		}

		static void Read (Peer p)
		{
			try
			{
				BinaryReader r = new BinaryReader(p.socket.GetStream());
				while (true)
				{
					int length = r.ReadInt32();
					byte[] frame = r.ReadBytes(length);
					if (frame.Length < length) break;
					Message m = new Message();
					m.peer = p; m.frame = frame;
					inbox.Enqueue(m);
				}
			}
			catch (Exception) {}
			Message end = new Message();
			end.peer = p; end.closed = true;
			inbox.Enqueue(end);
		}

		static void Close (Peer p)
		{
			p.open = false;
			p.socket.Close();
		}

		static void Post (Peer p, string callback, object value)
		{
			Message m = new Message();
			m.peer = p; m.callback = callback; m.value = value;
			inbox.Enqueue(m);
		}

		static void Write (Peer p, byte[] frame)
		{
			try
			{
				p.writer.Write(frame.Length);
				p.writer.Write(frame);
				p.writer.Flush();
			}
			catch (IOException) {}
			catch (ObjectDisposedException) {}
		}

		// Called by the engine once a frame, before Update.
		static void Step ()
		{
			while (listener != null && listener.Pending()) Open(listener.AcceptTcpClient(), true);
			Message m;
			while (isMessageQueueRunning && inbox.TryDequeue(out m))
			{
				if (m.peer != null && !m.peer.open) continue;
				if (m.closed)
				{
					Close(m.peer);
					peers.Remove(m.peer);
					if (listener != null) Broadcast("OnPlayerDisconnected", m.peer.player);
					else Broadcast("OnDisconnectedFromServer", null);
				}
				else if (m.frame != null) Receive(m.peer, m.frame);
				else Broadcast(m.callback, m.value);
			}
			if (peers.Count == 0) return;
			// Each view of this player's own that watches a transform sends where it is, when that changed.
			synced.RemoveAll(view => !Object.Alive(view) || !Object.Alive(view.gameObject));
			foreach (NetworkView view in synced)
			{
				Transform t = view.observed as Transform;
				if (!view.isMine || t == null || mutedGroups.Contains(view.group)) continue;
				if (t.position == view.sentPosition && t.rotation == view.sentRotation) continue;
				view.sentPosition = t.position;
				view.sentRotation = t.rotation;
				BinaryWriter w = Frame('v');
				w.Write(view.id);
				Write(w, t.position, t.rotation);
				Relay(null, ((MemoryStream)w.BaseStream).ToArray(), false);
			}
		}

		static void Broadcast (string message, object value)
		{
			foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
				go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Send (NetworkView view, string name, RPCMode mode, object[] args)
		{
			if (!isServer && !isClient)
			{
				Debug.LogError("Can't send RPC function since no connection was started");
				return;
			}
			if (!mutedGroups.Contains(view.group))
			{
				BinaryWriter w = Frame('r');
				w.Write(Path(view.gameObject.transform));
				w.Write(name);
				w.Write((byte)mode);
				w.Write((byte)args.Length);
				foreach (object arg in args)
				{
					if (arg is string) { w.Write((byte)'s'); w.Write((string)arg); }
					else if (arg is int) { w.Write((byte)'i'); w.Write((int)arg); }
					else if (arg is float) { w.Write((byte)'f'); w.Write((float)arg); }
					else if (arg is byte[]) { w.Write((byte)'b'); w.Write(((byte[])arg).Length); w.Write((byte[])arg); }
					else throw new ArgumentException("RPC argument of type " + (arg == null ? "null" : arg.GetType().Name) + " can't be sent");
				}
				Relay(null, ((MemoryStream)w.BaseStream).ToArray(), true);
			}
			if (mode == RPCMode.AllBuffered) Call(view.gameObject, name, args);
		}

		static BinaryWriter Frame (char kind)
		{
			BinaryWriter w = new BinaryWriter(new MemoryStream());
			w.Write((byte)kind);
			return w;
		}

		static void Write (BinaryWriter w, Vector3 p, Quaternion q)
		{
			foreach (float f in new float[] { p.x, p.y, p.z, q.x, q.y, q.z, q.w }) w.Write(f);
		}

		static void Read (BinaryReader r, out Vector3 p, out Quaternion q)
		{
			p = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			q = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		// Sends a frame to every peer but its sender; the server keeps buffered ones (every RPC mode here is
		// one) for later clients.
		static void Relay (Peer from, byte[] frame, bool buffer)
		{
			foreach (Peer p in peers) if (p != from) Write(p, frame);
			if (listener != null && buffer) buffered.Add(frame);
		}

		static void Receive (Peer from, byte[] frame)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(frame));
			char kind = (char)r.ReadByte();
			if (listener != null) Relay(from, frame, kind != 'v');
			if (kind == 'n') Instantiated(r);
			else if (kind == 'v') Moved(r);
			else Called(r);
		}

		// Another player's Network.Instantiate: the copy here is not this player's.
		static void Instantiated (BinaryReader r)
		{
			Object prefab = Resources.Load(r.ReadString());
			Vector3 position;
			Quaternion rotation;
			Read(r, out position, out rotation);
			NetworkView[] views = ((GameObject)Object.Instantiate(prefab, position, rotation)).GetComponentsInChildren<NetworkView>();
			int count = r.ReadByte();
			for (int i = 0; i < count && i < views.Length; i++)
			{
				views[i].id = r.ReadString();
				views[i].isMine = false;
				synced.Add(views[i]);
			}
		}

		static void Moved (BinaryReader r)
		{
			string id = r.ReadString();
			Vector3 position;
			Quaternion rotation;
			Read(r, out position, out rotation);
			foreach (NetworkView view in synced)
			{
				Transform t = view.observed as Transform;
				if (view.id != id || t == null || !Object.Alive(view.gameObject)) continue;
				t.position = position;
				t.rotation = rotation;
				return;
			}
		}

		static void Called (BinaryReader r)
		{
			string path = r.ReadString();
			string name = r.ReadString();
			r.ReadByte(); // the mode: every one here is buffered
			object[] args = new object[r.ReadByte()];
			for (int i = 0; i < args.Length; i++)
			{
				switch ((char)r.ReadByte())
				{
					case 's': args[i] = r.ReadString(); break;
					case 'i': args[i] = r.ReadInt32(); break;
					case 'f': args[i] = r.ReadSingle(); break;
					default: args[i] = r.ReadBytes(r.ReadInt32()); break;
				}
			}
			// The view is the one at the same hierarchy path; if its object is named differently on this
			// side, the view whose scripts have that RPC.
			GameObject target = null;
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView)))
				if (HasRPC(view.gameObject, name) && (target == null || Path(view.transform) == path)) target = view.gameObject;
			if (target == null) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + path + "'");
			else Call(target, name, args);
		}

		static bool HasRPC (GameObject go, string name)
		{
			foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), name);
				if (m != null && m.IsDefined(typeof(RPC), true)) return true;
			}
			return false;
		}

		// Calls the [RPC] method of that name on every script of the object (a coroutine one runs as one).
		static void Call (GameObject go, string name, object[] args)
		{
			foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), name);
				if (m != null && m.IsDefined(typeof(RPC), true)) Engine.Call(c, name, args);
			}
		}

		static string Path (Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
	}

	// Never contacted: no host is registered, so there is none to unregister.
	public static class MasterServer
	{
		public static string ipAddress = string.Empty;
		public static int port;

		public static void UnregisterHost () {}
	}

	public class NetworkView : Behaviour
	{
		public int group;
		public Component observed;
		internal string id;
		internal Vector3 sentPosition;
		internal Quaternion sentRotation;

		// A view of the scene or of this player's Network.Instantiate is this player's own.
		public bool isMine { get; internal set; } = true;

		public void RPC (string name, RPCMode mode, params object[] args) { Network.Send(this, name, mode, args); }
	}
}
