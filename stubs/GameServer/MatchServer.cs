// Stand-in for the game's match server ("SDMatchServer", port 5015), on the Photon stand-in's protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServerStandIn
{
    /// <summary>
    /// The match server pairs two searching players into a room of the room server (RoomServer.cs);
    /// a player left alone for BotWaitSeconds gets a room with a bot. Every duel call runs under State.Sync.
    /// </summary>
    public partial class GameServer
    {
        public const int MatchPort = 5015, RoomPort = 5016;

        /// <summary>How long a lone searching player waits before the bot takes the other seat.</summary>
        public int BotWaitSeconds = 10;

        private readonly List<TcpListener> duelListeners = new List<TcpListener>();
        private readonly List<TcpClient> duelClients = new List<TcpClient>();
        private DuelPeer searching;
        private Timer botTimer;

        /// <summary>One client of a duel server, and the seat it holds once it joined a room.</summary>
        private class DuelPeer
        {
            public NetworkStream Stream;
            public int Uid;
            public Seat Seat;

            public void Send(byte kind, byte code, Dictionary<byte, object> parameters)
            {
                try
                {
                    Protocol.WriteFrame(Stream, kind, code, parameters);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }

            public void Reply(MatchOperationCode code, Dictionary<byte, object> parameters = null)
            {
                Send(Protocol.KindOperationResponse, (byte)code, parameters);
            }

            public void Event(MatchOperationCode code, object value)
            {
                Send(Protocol.KindEvent, (byte)code, new Dictionary<byte, object> { [1] = value });
            }
        }

        partial void StartDuelServers()
        {
            Listen(MatchPort, "SDMatchServer", p => p.Reply(MatchOperationCode.Open), MatchRequest, MatchClosed);
            Listen(RoomPort, "SDRoomServer", p => { }, RoomRequest, RoomClosed);
        }

        partial void StopDuelServers()
        {
            lock (State.Sync)
            {
                duelListeners.ForEach(l => l.Stop());
                duelListeners.Clear();
                duelClients.ForEach(c => c.Dispose());
                duelClients.Clear();
                botTimer?.Dispose();
                searching = null;
                foreach (Room room in rooms.Values)
                {
                    room.Timer?.Dispose();
                }
                rooms.Clear();
            }
        }

        /// <summary>
        /// Accepts clients that open with the application's name; their requests and their end are
        /// handed on under State.Sync.
        /// </summary>
        private void Listen(int port, string app, Action<DuelPeer> open, Action<DuelPeer, byte, Dictionary<byte, object>> request, Action<DuelPeer> closed)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Start();
            duelListeners.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    lock (State.Sync) duelClients.Add(client);
                    new Thread(() => Serve(client, app, open, request, closed)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true, Name = app }.Start();
        }

        private void Serve(TcpClient client, string app, Action<DuelPeer> open, Action<DuelPeer, byte, Dictionary<byte, object>> request, Action<DuelPeer> closed)
        {
            DuelPeer peer = new DuelPeer { Stream = client.GetStream() };
            try
            {
                if (!Protocol.ReadFrame(peer.Stream, out byte kind, out byte code, out Dictionary<byte, object> p, out string name) || name != app)
                {
                    return;
                }
                lock (State.Sync) open(peer);
                while (Protocol.ReadFrame(peer.Stream, out kind, out code, out p, out name))
                {
                    lock (State.Sync) request(peer, code, p);
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException))
                {
                    Console.WriteLine("[" + app + "] uid " + peer.Uid + ": bad request (" + e.GetType().Name + ")");
                }
            }
            finally
            {
                lock (State.Sync)
                {
                    closed(peer);
                    duelClients.Remove(client);
                }
                client.Dispose();
            }
        }

        /// <summary>SearchPlayer {0: MessageData[int uid]}: paired with the waiting player, or waits.</summary>
        private void MatchRequest(DuelPeer peer, byte code, Dictionary<byte, object> p)
        {
            if (code != (byte)MatchOperationCode.SearchPlayer)
            {
                return;
            }
            peer.Uid = MessageData.CreateMessage((byte[])p[0]).GetInt();
            botTimer?.Dispose();
            if (searching != null && searching != peer)
            {
                Room room = NewRoom();
                Console.WriteLine("[SDMatchServer] uid " + searching.Uid + " and " + peer.Uid + " -> room " + room.Id);
                RoomReply(searching, MatchOperationCode.SearchPlayer, room);
                RoomReply(peer, MatchOperationCode.SearchPlayer, room);
                searching = null;
                return;
            }
            searching = peer;
            botTimer = new Timer(_ =>
            {
                lock (State.Sync)
                {
                    if (searching != peer)
                    {
                        return;
                    }
                    searching = null;
                    Room room = NewRoom();
                    Console.WriteLine("[SDMatchServer] uid " + peer.Uid + " waited alone -> room " + room.Id + " with a bot");
                    RoomReply(peer, MatchOperationCode.Timeout, room);
                }
            }, null, TimeSpan.FromSeconds(BotWaitSeconds), Timeout.InfiniteTimeSpan);
        }

        private void RoomReply(DuelPeer peer, MatchOperationCode code, Room room)
        {
            peer.Reply(code, new Dictionary<byte, object> { [1] = room.Id, [2] = host + ":" + RoomPort + ",SDRoomServer" });
        }

        private void MatchClosed(DuelPeer peer)
        {
            if (searching == peer)
            {
                searching = null;
            }
        }
    }
}
