// Stand-in for the game's room server ("SDRoomServer", port 5016), on the Photon stand-in's protocol.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServerStandIn
{
    /// <summary>
    /// A room holds the two seats the match server paired (or a player and a bot that plays no move):
    /// it sends both the map and the players, starts the clock, checks each entry against the map's
    /// solution and ends the duel with the settlement list, winner first.
    /// </summary>
    public partial class GameServer
    {
        /// <summary>The game reckons the time used as 1800 seconds minus the time left.</summary>
        public const int FullDuelSeconds = 1800, ItemGold = 10, WinPoints = 10, LosePoints = -5;
        private const byte BotJoin = 204;
        private const int MapType = 2;
        private static readonly TimeSpan ShowPlayers = TimeSpan.FromSeconds(2);

        /// <summary>How long a duel's clock runs.</summary>
        public int DuelSeconds = FullDuelSeconds;

        private readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private int roomCount;

        private class Seat
        {
            public JoinPlayerInfo Info;
            public DuelPeer Peer;
            public Room Room;
            public int[] Entries = new int[81];
            public bool[] ItemUsed = new bool[2];
            public int Progress;
        }

        private class Room
        {
            public string Id, Map, Solution;
            public List<Seat> Seats = new List<Seat>();
            public Timer Timer;
            public DateTime Started;
            public bool Running, Over;

            public Seat Other(Seat seat)
            {
                return Seats[0] == seat ? Seats[1] : Seats[0];
            }

            public void Send(MatchOperationCode code, Dictionary<byte, object> parameters)
            {
                foreach (Seat s in Seats.Where(s => s.Peer != null))
                {
                    s.Peer.Send(Protocol.KindEvent, (byte)code, parameters);
                }
            }
        }

        private Room NewRoom()
        {
            Room room = new Room { Id = "R" + ++roomCount };
            room.Map = GameCore.Instance.CreateRandomMap(Random.Shared.Next(), MapType);
            room.Solution = Solve(room.Map);
            rooms[room.Id] = room;
            return room;
        }

        /// <summary>The one solution of a 9×9 map (digits row by row, '0' for a blank).</summary>
        private static string Solve(string map)
        {
            int[] cells = map.Select(c => c - '0').ToArray();
            return Fill(cells, 0) ? string.Concat(cells) : null;
        }

        private static bool Fill(int[] cells, int i)
        {
            if (i == cells.Length)
            {
                return true;
            }
            if (cells[i] != 0)
            {
                return Fill(cells, i + 1);
            }
            int x = i / 9, y = i % 9;
            for (int v = 1; v <= 9; v++)
            {
                bool fits = true;
                for (int k = 0; k < 9 && fits; k++)
                {
                    fits = cells[x * 9 + k] != v && cells[k * 9 + y] != v && cells[(x / 3 * 3 + k / 3) * 9 + y / 3 * 3 + k % 3] != v;
                }
                cells[i] = fits ? v : 0;
                if (fits && Fill(cells, i + 1))
                {
                    return true;
                }
            }
            cells[i] = 0;
            return false;
        }

        private static byte[] Pack(object value)
        {
            MessageData m = new MessageData();
            m.AddObject(value);
            return m.ToDataBytes();
        }

        private void RoomRequest(DuelPeer peer, byte code, Dictionary<byte, object> p)
        {
            if (code == (byte)MatchOperationCode.ONLINE_OPERATION_ENTROOM)
            {
                peer.Uid = (int)p[1];
                peer.Reply(MatchOperationCode.ONLINE_OPERATION_ENTROOM);
                return;
            }
            if (code == (byte)MatchOperationCode.Join || code == BotJoin)
            {
                MessageData m = MessageData.CreateMessage((byte[])p[0]);
                Join(peer, m.GetString(), m.GetInt(), code == BotJoin);
                return;
            }
            Seat seat = peer.Seat;
            if (seat == null || !seat.Room.Running || seat.Room.Over)
            {
                return;
            }
            Room room = seat.Room;
            switch (code)
            {
                case (byte)MatchOperationCode.ONLINE_OPERATION_SYNGROUP:
                    MessageData m = MessageData.CreateMessage((byte[])p[0]);
                    int index = m.GetInt();
                    int value = m.GetInt();
                    if (index >= 0 && index < 81 && room.Map[index] == '0')
                    {
                        seat.Entries[index] = value;
                    }
                    seat.Progress = Enumerable.Range(0, 81).Count(i => room.Map[i] == '0' && seat.Entries[i] == room.Solution[i] - '0');
                    room.Send(MatchOperationCode.ONLINE_OPERATION_SYNGROUP, new Dictionary<byte, object> { [1] = seat.Progress, [4] = seat.Info.playerID });
                    if (seat.Progress == room.Map.Count(c => c == '0'))
                    {
                        End(room, MatchOperationCode.CODE_MATCH_TIEM_ONLINE_FINISH, seat);
                    }
                    break;
                case (byte)MatchOperationCode.ONLINE_PROP_OWN:
                    int smear = PayItem(seat, 0);
                    if (smear == 0)
                    {
                        int[] given = Enumerable.Range(0, 81).Where(i => room.Map[i] != '0').ToArray();
                        smear = given[Random.Shared.Next(given.Length)];
                        room.Other(seat).Peer?.Event(MatchOperationCode.ONLINE_PROP_MALIPULATION, smear);
                    }
                    peer.Event(MatchOperationCode.ONLINE_PROP_OWN_NUM, smear);
                    break;
                case (byte)MatchOperationCode.ONLINE_SINGLE_PROP_MALIPULATION:
                    int paid = PayItem(seat, 1);
                    peer.Event(MatchOperationCode.ONLINE_PROP_ERROR_MODIFY_NUM, paid < 0 ? paid.ToString() : room.Solution[(int)p[1]].ToString());
                    break;
                case (byte)MatchOperationCode.PlayerSurrender:
                    End(room, MatchOperationCode.ONLINE_PROP_ABNORMAL_NUM, room.Other(seat));
                    break;
            }
        }

        /// <summary>Join {0: MessageData[string roomID, int uid]}; the second seat (or the bot) sends JOIN, then START.</summary>
        private void Join(DuelPeer peer, string roomId, int uid, bool bot)
        {
            if (peer.Seat != null || !rooms.TryGetValue(roomId, out Room room) || room.Seats.Count > 1)
            {
                return;
            }
            User u = State.FindUid(uid);
            peer.Seat = AddSeat(room, peer, uid, u == null ? "玩家" + uid : u.Name, u == null ? "1" : u.Avatar, u == null ? 0 : u.DuelScore);
            if (bot)
            {
                AddSeat(room, null, -1, "数独达人", "6", 0);
            }
            if (room.Seats.Count < 2)
            {
                return;
            }
            foreach (Seat s in room.Seats.Where(s => s.Peer != null))
            {
                JoinRoomResponse join = new JoinRoomResponse { map = room.Map };
                join.playerInfo.Add(s.Info);
                join.playerInfo.Add(room.Other(s).Info);
                s.Peer.Event(MatchOperationCode.ONLINE_OPERATION_JOIN, Pack(join));
            }
            room.Timer = new Timer(_ =>
            {
                lock (State.Sync)
                {
                    if (room.Over)
                    {
                        return;
                    }
                    room.Running = true;
                    room.Started = DateTime.Now;
                    room.Send(MatchOperationCode.CODE_MATCH_TIEM_ONLINE_START, new Dictionary<byte, object> { [1] = DuelSeconds });
                    room.Timer.Dispose();
                    room.Timer = new Timer(__ =>
                    {
                        lock (State.Sync)
                        {
                            if (!room.Over)
                            {
                                End(room, MatchOperationCode.CODE_MATCH_TIME_ONLINE_OFF, room.Seats.OrderByDescending(s => s.Progress).First());
                            }
                        }
                    }, null, TimeSpan.FromSeconds(DuelSeconds), Timeout.InfiniteTimeSpan);
                }
            }, null, ShowPlayers, Timeout.InfiniteTimeSpan);
        }

        private static Seat AddSeat(Room room, DuelPeer peer, int uid, string name, string avatar, int score)
        {
            Seat seat = new Seat { Peer = peer, Room = room };
            seat.Info = new JoinPlayerInfo { playerID = uid, playerName = name, playerAvatar = avatar, playerScore = score };
            room.Seats.Add(seat);
            return seat;
        }

        /// <summary>0 when paid, -2 when this item was used already, -1 when gold is short.</summary>
        private int PayItem(Seat seat, int item)
        {
            if (seat.ItemUsed[item])
            {
                return -2;
            }
            if (!State.AddGold(seat.Info.playerID, -ItemGold))
            {
                return -1;
            }
            seat.ItemUsed[item] = true;
            return 0;
        }

        /// <summary>Ends the duel for both: code with the settlement list, winner first; results are recorded.</summary>
        private void End(Room room, MatchOperationCode code, Seat winner)
        {
            room.Over = true;
            room.Timer?.Dispose();
            rooms.Remove(room.Id);
            int left = Math.Max(0, FullDuelSeconds - (room.Running ? (int)(DateTime.Now - room.Started).TotalSeconds : 0));
            List<Settlement> list = new List<Settlement>();
            foreach (Seat s in new[] { winner, room.Other(winner) })
            {
                int points = s == winner ? WinPoints : LosePoints;
                State.RecordDuel(s.Info.playerID, s == winner, points);
                list.Add(new Settlement(s.Info.playerID, s.Progress, left) { name = s.Info.playerName, points = points });
            }
            Console.WriteLine("[SDRoomServer] room " + room.Id + " " + code + ": " + winner.Info.playerName + " wins");
            room.Send(code, new Dictionary<byte, object> { [1] = Pack(list) });
        }

        /// <summary>A player who leaves a duel that has both seats loses it (OFF); a half-filled room goes.</summary>
        private void RoomClosed(DuelPeer peer)
        {
            Seat seat = peer.Seat;
            if (seat == null || seat.Room.Over)
            {
                return;
            }
            if (seat.Room.Seats.Count == 2)
            {
                End(seat.Room, MatchOperationCode.CODE_MATCH_TIME_ONLINE_OFF, seat.Room.Other(seat));
            }
            else
            {
                rooms.Remove(seat.Room.Id);
            }
        }
    }
}
