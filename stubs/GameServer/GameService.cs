// Stand-in for the game's TCP game server (the gameAddr of the login reply): accounts, profile,
// decks, ranking, rename, reconnect keys and matchmaking. Frames as src/Network/SocketClient.cs
// reads and writes them: a 4-byte big-endian length, then the ProtoUtil message.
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
    /// One account, known from its first login for the life of the process.
    /// </summary>
    public class Account
    {
        public string Name;
        public long PlayerId;
        public string PlayerName;
        public bool NewRole = true;
        public int CreateTime;
        public int Score;
        public List<CardDeckInfo> Decks;
        public string ReconnectKey = string.Empty;
        /// <summary>
        /// The connection the account is signed in on, or null.
        /// </summary>
        public Connection Connection;
        /// <summary>
        /// When the account asked for a match, while it waits.
        /// </summary>
        public DateTime WaitSince;
    }

    /// <summary>
    /// One client connection.
    /// </summary>
    public class Connection
    {
        private readonly Socket m_socket;
        public readonly string Peer;
        public Account Account;

        public Connection(Socket socket)
        {
            m_socket = socket;
            Peer = socket.RemoteEndPoint.ToString();
        }

        public void Send<T>(int id, T vo)
        {
            ByteBuf buf = ProtoUtil.encode(id, false, vo);
            int length = buf.ReadableBytes();
            byte[] frame = new byte[4 + length];
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            Buffer.BlockCopy(buf.GetRaw(), 0, frame, 4, length);
            Program.Log("tcp", "out", id, Peer, vo);
            try
            {
                m_socket.Send(frame);
            }
            catch (Exception)
            {
                // A closed connection: its reader thread ends it.
            }
        }
    }

    public static class GameService
    {
        /// <summary>
        /// One player waiting this long is paired with an invented opponent.
        /// </summary>
        private static readonly TimeSpan BotWait = TimeSpan.FromSeconds(5);
        private const int WinScore = 30;

        private static readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        private static readonly List<Account> m_waiting = new List<Account>();
        private static long m_nextPlayerId = 10001;

        public static void Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    Socket socket = listener.AcceptSocket();
                    Thread reader = new Thread(() => Serve(socket));
                    reader.IsBackground = true;
                    reader.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The account of this name; a new one gets an id, the name as player name and the five
        /// shipped decks.
        /// </summary>
        public static Account Open(string name)
        {
            Account account;
            if (!m_accounts.TryGetValue(name, out account))
            {
                account = new Account { Name = name, PlayerId = m_nextPlayerId++, PlayerName = name, CreateTime = (int)Program.Now(), Decks = GameConfig.Decks() };
                m_accounts.Add(name, account);
            }
            return account;
        }

        private static void Serve(Socket socket)
        {
            Connection connection = new Connection(socket);
            Console.WriteLine("tcp open " + connection.Peer);
            try
            {
                using (NetworkStream stream = new NetworkStream(socket, true))
                {
                    byte[] head = new byte[4];
                    while (true)
                    {
                        stream.ReadExactly(head);
                        int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                        byte[] data = new byte[length];
                        stream.ReadExactly(data);
                        lock (Program.Gate)
                        {
                            Handle(connection, Program.Message(data));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("tcp close " + connection.Peer + " " + e.GetType().Name);
            }
            lock (Program.Gate)
            {
                if (connection.Account != null && connection.Account.Connection == connection)
                {
                    connection.Account.Connection = null;
                }
            }
        }

        private static void Handle(Connection connection, ByteBuf buf)
        {
            string peer = connection.Peer;
            Account account = connection.Account;
            switch (buf.BufType)
            {
                case 1001:
                    Login(connection, Program.Decode<C2SLogin>("tcp", peer, buf));
                    break;
                case 1101:
                    Program.Decode<C2SHeartbeat>("tcp", peer, buf);
                    connection.Send(1101, new C2SHeartbeat());
                    break;
                case 1102:
                    Program.Decode<C2SPlayerInfo>("tcp", peer, buf);
                    PlayerInfo info = new PlayerInfo { playerId = account.PlayerId, name = account.PlayerName, level = 1, createTime = account.CreateTime };
                    connection.Send(1102, new S2CPlayerInfo { playerInfo = info, items = new BackpackItems() });
                    connection.Send(5102, Rank(account));
                    break;
                case 1103:
                    Reconnect(connection, Program.Decode<C2SReconnect>("tcp", peer, buf));
                    break;
                case 2101:
                    account.PlayerName = Program.Decode<C2SRename>("tcp", peer, buf).name;
                    connection.Send(2101, new S2CRename { success = true });
                    break;
                case 3001:
                    Program.Decode<C2SStartMatch>("tcp", peer, buf);
                    connection.Send(3001, new C2SStartMatch());
                    if (!m_waiting.Contains(account))
                    {
                        account.WaitSince = DateTime.UtcNow;
                        m_waiting.Add(account);
                    }
                    break;
                case 3002:
                    Program.Decode<C2SCancelMatch>("tcp", peer, buf);
                    m_waiting.Remove(account);
                    connection.Send(3002, new C2SCancelMatch());
                    break;
                case 5002:
                    C2SSaveCardDeck save = Program.Decode<C2SSaveCardDeck>("tcp", peer, buf);
                    // A saved deck becomes the one in use, as the client takes it.
                    account.Decks.RemoveAll(d => d.index == save.cardDeckInfo.index);
                    account.Decks.Add(save.cardDeckInfo);
                    account.Decks.Sort((a, b) => a.index.CompareTo(b.index));
                    account.Decks.ForEach(d => d.inUse = d == save.cardDeckInfo);
                    connection.Send(5002, save);
                    break;
                case 5004:
                    C2SUseCardDeck use = Program.Decode<C2SUseCardDeck>("tcp", peer, buf);
                    account.Decks.ForEach(d => d.inUse = d.index == use.index);
                    connection.Send(5004, use);
                    break;
                case 5101:
                    Program.Decode<C2SRankList>("tcp", peer, buf);
                    S2CRankList list = new S2CRankList { rankType = 1 };
                    list.rankObjs.AddRange(Ranking().Select(a => new RankObj { objectId = a.PlayerId, objName = a.PlayerName, score = a.Score }));
                    connection.Send(5101, list);
                    break;
                default:
                    Program.Log("tcp", "in", buf.BufType, peer, "(not handled)");
                    break;
            }
        }

        /// <summary>
        /// Signs the account in on this connection with a new reconnect key; a connection it was
        /// signed in on before is told 1104. Then pushes the decks and the race list.
        /// </summary>
        private static void Login(Connection connection, C2SLogin req)
        {
            Account account = Open(req.account);
            if (account.Connection != null && account.Connection != connection)
            {
                account.Connection.Send(1104, new S2CKickPlayer { reason = 1 });
                account.Connection.Account = null;
            }
            account.Connection = connection;
            connection.Account = account;
            account.ReconnectKey = Program.NewKey();
            connection.Send(1001, new S2CLogin { playerId = account.PlayerId, name = account.PlayerName, newRole = account.NewRole, reconnectKey = account.ReconnectKey });
            account.NewRole = false;
            S2CCardDeckList decks = new S2CCardDeckList();
            decks.cardDeckInfo.AddRange(account.Decks);
            connection.Send(5001, decks);
            connection.Send(5003, GameConfig.RaceList());
        }

        /// <summary>
        /// A known key resumes the session on this connection with a new key; an unknown one gets
        /// -1, which ends the client's session.
        /// </summary>
        private static void Reconnect(Connection connection, C2SReconnect req)
        {
            Account account = m_accounts.Values.FirstOrDefault(a => a.PlayerId == req.playerId && a.ReconnectKey == req.reconnectKey);
            if (account == null)
            {
                connection.Send(1103, new S2CReconnect { reconnectResult = -1 });
                return;
            }
            if (account.Connection != null && account.Connection != connection)
            {
                account.Connection.Account = null;
            }
            account.Connection = connection;
            connection.Account = account;
            account.ReconnectKey = Program.NewKey();
            connection.Send(1103, new S2CReconnect { reconnectResult = 0, reconnectKey = account.ReconnectKey });
        }

        private static List<Account> Ranking()
        {
            return m_accounts.Values.OrderByDescending(a => a.Score).ThenBy(a => a.PlayerId).ToList();
        }

        private static S2CUpdateRank Rank(Account account)
        {
            return new S2CUpdateRank { rankType = 1, myRank = Ranking().IndexOf(account) + 1, myScore = account.Score };
        }

        /// <summary>
        /// Pairs two waiting players, or one who has waited long enough with an invented opponent.
        /// </summary>
        public static void Tick()
        {
            while (m_waiting.Count >= 2)
            {
                FightService.Open(m_waiting[0], m_waiting[1]);
                m_waiting.RemoveRange(0, 2);
            }
            if (m_waiting.Count == 1 && DateTime.UtcNow - m_waiting[0].WaitSince >= BotWait)
            {
                FightService.Open(m_waiting[0], null);
                m_waiting.Clear();
            }
        }

        /// <summary>
        /// Tells a paired player where its fight room is.
        /// </summary>
        public static void StartGame(Account account, string playerKey)
        {
            account.Connection?.Send(4001, new S2CStartGame { playerKey = playerKey, fightServerIp = "127.0.0.1", fightServerPort = FightService.Port });
        }

        /// <summary>
        /// Settles a player's fight: the score change (+ win, - loss, 0 tie), then its new rank.
        /// </summary>
        public static void Settle(Account account, int camp, int victoryCamp, long startTime, string battleId)
        {
            int addScore = victoryCamp == 0 ? 0 : (victoryCamp == camp ? WinScore : -WinScore);
            account.Score = Math.Max(0, account.Score + addScore);
            S2CFightSettlement settlement = new S2CFightSettlement { victoryCamp = victoryCamp, addScore = addScore, battleStartTime = startTime, battleEndTime = Program.Now(), battleId = battleId, battleType = 1 };
            account.Connection?.Send(4002, settlement);
            account.Connection?.Send(5102, Rank(account));
        }
    }
}
