// Stand-in for the Photon client library (ExitGames.Client.Photon): real TCP on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Connects with TcpClient on a background thread and reads frames there; every listener callback is queued
    /// and delivered only by Service(), on the caller's thread, in arrival order.
    /// </summary>
    public class PhotonPeer
    {
        sealed class Conn { public TcpClient Client = new TcpClient(); public NetworkStream Stream; public volatile bool Connected; }

        readonly IPhotonPeerListener listener;
        readonly object sync = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        Conn current;   // the connection in use (connecting or connected); null when disconnected

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            // The protocol argument is ignored, so this stub always connects over TCP; Photon's
            // PhotonPeer uses the given ConnectionProtocol, such as UDP or WebSocket.
            this.listener = listener ?? throw new ArgumentNullException(nameof(listener));
        }

        public PeerStateValue PeerState
        {
            get
            {
                var c = current;
                // Only Disconnected, Connecting and Connected occur here, because Disconnect drops
                // the connection at once; Photon's peer also reports Disconnecting while a
                // disconnect is under way.
                return c == null ? PeerStateValue.Disconnected : c.Connected ? PeerStateValue.Connected : PeerStateValue.Connecting;
            }
        }

        /// <summary>serverAddress is "host:port". Returns true if the attempt started.</summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            string host; int port;
            int colon = serverAddress == null ? -1 : serverAddress.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(serverAddress.Substring(colon + 1), out port))
            {
                Enqueue(null, () => listener.DebugReturn(DebugLevel.ERROR, "Connect: bad server address '" + serverAddress + "'"));
                return false;
            }
            host = serverAddress.Substring(0, colon);
            var conn = new Conn();
            lock (sync)
            {
                if (current != null)
                {
                    string msg = "Connect: peer is already " + PeerState;
                    queue.Enqueue(() => listener.DebugReturn(DebugLevel.WARNING, msg));
                    return false;
                }
                current = conn;
            }
            new Thread(() => Run(conn, host, port, applicationName)) { IsBackground = true, Name = "PhotonPeer " + serverAddress }.Start();
            return true;
        }

        /// <summary>Closes the connection and queues StatusCode.Disconnect; does nothing when not connecting/connected.</summary>
        public void Disconnect()
        {
            Conn conn;
            lock (sync)
            {
                conn = current;
                if (conn == null) return;
                current = null;
                queue.Clear();   // nothing more from the dropped connection is delivered
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
            }
            conn.Client.Dispose();
        }

        /// <summary>Delivers all queued callbacks on the caller's thread.</summary>
        public void Service()
        {
            // Only queued callbacks are delivered here, since OpCustom writes its frame at once;
            // Photon's Service also sends the outgoing commands it has queued.
            while (true)
            {
                Action a;
                lock (sync) { if (queue.Count == 0) return; a = queue.Dequeue(); }
                a();
            }
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            var conn = current;
            if (conn == null || !conn.Connected)
            {
                string msg = "OpCustom " + customOpCode + ": peer is " + PeerState + ", not connected";
                Enqueue(null, () => listener.DebugReturn(DebugLevel.ERROR, msg));
                return false;
            }
            try
            {
                // The frame is written at once on the calling thread, and sendReliable is ignored;
                // Photon queues the operation until a later Service or SendOutgoingCommands call
                // and uses sendReliable to choose reliable or unreliable delivery.
                Protocol.WriteFrame(conn.Stream, Protocol.KindOperationRequest, customOpCode, customOpParameters);
                return true;
            }
            catch (ArgumentException e) { throw new ArgumentException("OpCustom " + customOpCode + ": " + e.Message, e); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                Enqueue(conn, () => listener.DebugReturn(DebugLevel.ERROR, "OpCustom " + customOpCode + " failed: " + e.Message));
                return false;
            }
        }

        // Queues a callback; from a connection's thread only while that connection is still the current one.
        bool Enqueue(Conn from, Action a)
        {
            lock (sync)
            {
                if (from != null && current != from) return false;
                queue.Enqueue(a);
                return true;
            }
        }

        void Run(Conn conn, string host, int port, string appName)
        {
            try
            {
                conn.Client.NoDelay = true;
                conn.Client.Connect(host, port);
                conn.Stream = conn.Client.GetStream();
                Protocol.WriteConnect(conn.Stream, appName);
            }
            catch (Exception e)
            {
                lock (sync)
                {
                    if (current != conn) return;   // Disconnect() was called meanwhile and already reported
                    current = null;
                    queue.Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, "Connect to " + host + ":" + port + " failed: " + e.Message));
                    queue.Enqueue(() => listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                    queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
                }
                conn.Client.Dispose();
                return;
            }
            lock (sync)
            {
                if (current != conn) { conn.Client.Dispose(); return; }
                conn.Connected = true;
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Connect));
            }
            string error = null;
            try
            {
                byte kind, code; Dictionary<byte, object> p;
                while (Protocol.ReadFrame(conn.Stream, out kind, out code, out p, out _))
                {
                    if (kind == Protocol.KindOperationResponse)
                    {
                        var r = new OperationResponse { OperationCode = code, Parameters = p };
                        if (!Enqueue(conn, () => listener.OnOperationResponse(r))) return;
                    }
                    else if (kind == Protocol.KindEvent)
                    {
                        var ev = new EventData { Code = code, Parameters = p };
                        if (!Enqueue(conn, () => listener.OnEvent(ev))) return;
                    }
                }
            }
            catch (Exception e) { error = e.Message; }
            lock (sync)
            {
                if (current != conn) return;   // closed by Disconnect()
                current = null;
                if (error != null) queue.Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, "Connection lost: " + error));
                queue.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
            }
            conn.Client.Dispose();
        }
    }
}
