// Stand-in for Unity's old networking (UNet): real TCP on this machine. NetworkServer.Listen listens,
// NetworkClient.Connect connects and runs its MsgType.Connect handler on the main thread in a later
// frame. A plain replacement, not Unity's code.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Server connections are only kept for Shutdown, which also closes every NetworkClient; no
    /// messages pass, so a client's only callback is its Connect handler after a successful
    /// connect.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
    }

    public class MsgType
    {
        public const short Connect = 32;
    }

    public class NetworkMessage
    {
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public static class NetworkServer
    {
        private static TcpListener listener_;
        private static readonly List<TcpClient> connections_ = new List<TcpClient>();

        public static int listenPort { get; private set; }

        public static bool Listen(int serverPort)
        {
            try
            {
                listener_ = new TcpListener(IPAddress.Any, serverPort);
                listener_.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("NetworkServer.Listen failed: " + e.Message);
                listener_ = null;
                return false;
            }
            listenPort = serverPort;
            TcpListener listener = listener_;
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = await listener.AcceptTcpClientAsync();
                    }
                    catch
                    {
                        return;
                    }
                    lock (connections_)
                    {
                        connections_.Add(client);
                    }
                }
            });
            return true;
        }

        /// <summary>Host and tests: closes the listener and its connections.</summary>
        public static void Shutdown()
        {
            listener_?.Stop();
            listener_ = null;
            lock (connections_)
            {
                connections_.ForEach(c => c.Close());
                connections_.Clear();
            }
            NetworkClient.CloseAll();
        }
    }

    public class NetworkClient
    {
        private static readonly List<NetworkClient> all_ = new List<NetworkClient>();
        private readonly Dictionary<short, NetworkMessageDelegate> handlers_ = new Dictionary<short, NetworkMessageDelegate>();
        private TcpClient tcp_;

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers_[msgType] = handler;
        }

        public void Connect(string serverIp, int serverPort)
        {
            tcp_ = new TcpClient();
            lock (all_)
            {
                all_.Add(this);
            }
            TcpClient tcp = tcp_;
            tcp.ConnectAsync(serverIp, serverPort).ContinueWith(task =>
            {
                Engine.RunOnMainThread(() =>
                {
                    if (task.IsFaulted)
                    {
                        Debug.LogError("NetworkClient couldn't connect to " + serverIp + ":" + serverPort + ": " + task.Exception?.GetBaseException().Message);
                        return;
                    }
                    if (handlers_.TryGetValue(MsgType.Connect, out NetworkMessageDelegate handler))
                    {
                        // The handler gets an empty NetworkMessage, unlike Unity's, which carries
                        // msgType, conn and a reader.
                        handler(new NetworkMessage());
                    }
                });
            });
        }

        internal static void CloseAll()
        {
            lock (all_)
            {
                all_.ForEach(c => c.tcp_?.Close());
                all_.Clear();
            }
        }
    }

    public static class ClientScene
    {
        /// <summary>Connects to the server listening on this machine.</summary>
        public static NetworkClient ConnectLocalServer()
        {
            // Unity returns an in-process local client; this one dials loopback over TCP on
            // listenPort, which is 0 until Listen succeeds.
            NetworkClient client = new NetworkClient();
            client.Connect(IPAddress.Loopback.ToString(), NetworkServer.listenPort);
            return client;
        }
    }
}
