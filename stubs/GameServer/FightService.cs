// Stand-in for the game's UDP fight server (the fightServerIp/fightServerPort of S2CStartGame):
// fight rooms, lockstep frames and the fight end. One ProtoUtil message per datagram, as
// Network.NetUDPClient sends and reads them; replies go to the sender's address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using cocosocket4unity;
using ProtoVO;

namespace GameServer
{
    /// <summary>
    /// One player of a room; Account is null for the invented opponent, which sends nothing.
    /// </summary>
    public class Member
    {
        public Room Room;
        public Account Account;
        public FightPlayer Player;
        public string Key;
        public IPEndPoint EndPoint;
        /// <summary>
        /// Sequence numbers of the actions received, to drop re-sent copies.
        /// </summary>
        public HashSet<int> Received = new HashSet<int>();
        public int LastReceived;
    }

    public class Room
    {
        public string Id;
        public int RandomSeed;
        public long StartTime;
        public List<Member> Members = new List<Member>();
        /// <summary>
        /// Every frame sent, frame i at index i - 1.
        /// </summary>
        public List<FrameData> Frames = new List<FrameData>();
        /// <summary>
        /// Actions received since the last frame.
        /// </summary>
        public List<PlayerAction> Pending = new List<PlayerAction>();
        public bool Started;
        public bool Ended;
        public DateTime Heard = DateTime.UtcNow;
    }

    public static class FightService
    {
        /// <summary>
        /// A room none of whose players has sent anything for this long is closed.
        /// </summary>
        private static readonly TimeSpan Silence = TimeSpan.FromSeconds(60);

        private static Socket m_socket;
        private static readonly List<Room> m_rooms = new List<Room>();
        private static readonly Dictionary<string, Member> m_byKey = new Dictionary<string, Member>();
        private static readonly Dictionary<IPEndPoint, Member> m_byEndPoint = new Dictionary<IPEndPoint, Member>();
        private static int m_nextRoom = 1;
        private static long m_nextBotId = 90000001;

        public static int Port { get; private set; }

        public static void Start(int port)
        {
            Port = port;
            m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            Thread thread = new Thread(() =>
            {
                byte[] data = new byte[65536];
                while (true)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = m_socket.ReceiveFrom(data, ref from);
                    }
                    catch (SocketException)
                    {
                        // Windows reports a datagram to a closed client port on the next receive.
                        continue;
                    }
                    if (length < 6)
                    {
                        continue;
                    }
                    lock (Program.Gate)
                    {
                        try
                        {
                            Handle((IPEndPoint)from, Program.Message(data.AsSpan(0, length).ToArray()));
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("udp error " + from + " " + e.Message);
                        }
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Makes a room for host (camp 1) and guest (camp 2; null: an invented opponent with a
        /// deck from the config) and tells each player its key.
        /// </summary>
        public static void Open(Account host, Account guest)
        {
            Room room = new Room { Id = (m_nextRoom++).ToString(), RandomSeed = Program.Random.Next(), StartTime = Program.Now() };
            Join(room, host, 1);
            Join(room, guest, 2);
            m_rooms.Add(room);
            foreach (Member member in room.Members.Where(m => m.Account != null))
            {
                GameService.StartGame(member.Account, member.Key);
            }
        }

        private static void Join(Room room, Account account, int camp)
        {
            Member member = new Member { Room = room, Account = account, Key = Program.NewKey() };
            if (account != null)
            {
                member.Player = GameConfig.FightPlayer(account.PlayerId, account.PlayerName, camp, account.Decks.First(d => d.inUse));
            }
            else
            {
                member.Player = GameConfig.FightPlayer(m_nextBotId++, "Bot", camp, GameConfig.Decks()[0]);
            }
            room.Members.Add(member);
            m_byKey.Add(member.Key, member);
        }

        private static void Handle(IPEndPoint from, ByteBuf buf)
        {
            string peer = from.ToString();
            Member member;
            m_byEndPoint.TryGetValue(from, out member);
            if (member != null)
            {
                member.Room.Heard = DateTime.UtcNow;
            }
            switch (buf.BufType)
            {
                case 11001:
                    C2SEntryFightRoom entry = Program.Decode<C2SEntryFightRoom>("udp", peer, buf);
                    if (m_byKey.TryGetValue(entry.playerKey, out member))
                    {
                        Enter(member, from);
                    }
                    break;
                case 11004:
                    C2SPlayerAction action = Program.Decode<C2SPlayerAction>("udp", peer, buf);
                    if (member != null && member.Received.Add(buf.BufNo))
                    {
                        member.LastReceived = buf.BufNo;
                        member.Room.Pending.Add(action.playerAction);
                    }
                    break;
                case 11005:
                    C2SFightFrameData ask = Program.Decode<C2SFightFrameData>("udp", peer, buf);
                    if (member != null)
                    {
                        int last = ask.count > 0 ? ask.frameIndex + ask.count - 1 : member.Room.Frames.Count;
                        SendFrames(member.Room, from, ask.frameIndex, last);
                    }
                    break;
                case 11007:
                    Program.Decode<C2SFightHeartbeat>("udp", peer, buf);
                    Send(from, 11007, new C2SFightHeartbeat(), 0);
                    break;
                case 11008:
                    C2SFightEnd end = Program.Decode<C2SFightEnd>("udp", peer, buf);
                    if (member != null)
                    {
                        End(member.Room, end.victoryCamp);
                    }
                    Send(from, 11008, new S2CFightEnd(), 0);
                    break;
                case 11010:
                    Reconnect(from, Program.Decode<C2SFightReconnect>("udp", peer, buf));
                    break;
                default:
                    Program.Log("udp", "in", buf.BufType, peer, "(not handled)");
                    break;
            }
        }

        /// <summary>
        /// Takes the sender as the player's address, answers every player of the room that has
        /// an address with both players, and starts the room's frames.
        /// </summary>
        private static void Enter(Member member, IPEndPoint from)
        {
            member.EndPoint = from;
            m_byEndPoint[from] = member;
            Room room = member.Room;
            room.Heard = DateTime.UtcNow;
            S2CEntryFightRoom reply = new S2CEntryFightRoom { randomSeed = room.RandomSeed };
            reply.fightPlayers.AddRange(room.Members.Select(m => m.Player));
            foreach (Member m in room.Members.Where(m => m.EndPoint != null))
            {
                Send(m.EndPoint, 11001, reply, 0);
            }
            room.Started = true;
        }

        /// <summary>
        /// The player's new address; answers with the last action received from it (the client
        /// re-sends what came after) and re-sends the frames after the last one it received.
        /// </summary>
        private static void Reconnect(IPEndPoint from, C2SFightReconnect req)
        {
            Member member;
            if (!m_byKey.TryGetValue(req.playerKey, out member))
            {
                return;
            }
            member.EndPoint = from;
            m_byEndPoint[from] = member;
            member.Room.Heard = DateTime.UtcNow;
            Send(from, 11010, new S2CFightReconnect { clientSequenceNO = member.LastReceived }, 0);
            SendFrames(member.Room, from, req.serverSequenceNO + 1, member.Room.Frames.Count);
        }

        /// <summary>
        /// Frames first..last that exist, one by one on 11005 (a batch on 11006 would restart the
        /// client's fight on frame 1's state).
        /// </summary>
        private static void SendFrames(Room room, IPEndPoint to, int first, int last)
        {
            for (int i = Math.Max(first, 1); i <= Math.Min(last, room.Frames.Count); i++)
            {
                Send(to, 11005, new S2CFightFrameData { frameData = room.Frames[i - 1] }, i);
            }
        }

        /// <summary>
        /// Stops the frames and settles each human player once.
        /// </summary>
        private static void End(Room room, int victoryCamp)
        {
            if (room.Ended)
            {
                return;
            }
            room.Ended = true;
            foreach (Member m in room.Members.Where(m => m.Account != null))
            {
                GameService.Settle(m.Account, m.Player.campType, victoryCamp, room.StartTime, room.Id);
            }
        }

        /// <summary>
        /// The next frame of every running room: state 1 on frame 1, 2 after, with the actions
        /// received since the last frame, to every player with an address.
        /// </summary>
        public static void Tick()
        {
            foreach (Room room in m_rooms)
            {
                if (!room.Started || room.Ended)
                {
                    continue;
                }
                if (DateTime.UtcNow - room.Heard > Silence)
                {
                    room.Ended = true;
                    Console.WriteLine("udp room " + room.Id + " closed: no player heard for " + Silence.TotalSeconds + " s");
                    continue;
                }
                FrameData frame = new FrameData { frameIndex = room.Frames.Count + 1, state = room.Frames.Count == 0 ? 1 : 2 };
                frame.playerActions.AddRange(room.Pending);
                room.Pending.Clear();
                room.Frames.Add(frame);
                foreach (Member m in room.Members.Where(m => m.EndPoint != null))
                {
                    Send(m.EndPoint, 11005, new S2CFightFrameData { frameData = frame }, frame.frameIndex);
                }
            }
            m_rooms.RemoveAll(r => r.Ended);
        }

        /// <summary>
        /// Sends one message; a frame carries its index as sequence number, so a reconnecting
        /// client names the last frame it received.
        /// </summary>
        private static void Send<T>(IPEndPoint to, int id, T vo, int sequence)
        {
            ByteBuf buf = ProtoUtil.encode(id, false, vo);
            byte[] raw = buf.GetRaw();
            raw[4] = (byte)(sequence >> 8);
            raw[5] = (byte)sequence;
            Program.Log("udp", "out", id, to.ToString(), vo);
            m_socket.SendTo(raw, 0, buf.ReadableBytes(), SocketFlags.None, to);
        }
    }
}
