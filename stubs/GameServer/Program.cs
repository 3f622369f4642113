// Stand-in for the game's three servers, which are not part of this repository: the HTTP login
// service, the TCP game server and the UDP fight server, in one console program on 127.0.0.1.
// Usage: GameServer [httpPort tcpPort udpPort [configDir]] (defaults 18080 18081 18082, and the
// shipped config tables copied beside the program). Accounts, names, decks and scores live in
// memory for the life of the process; every message in and out is logged on one line.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using cocosocket4unity;
using ProtoVO;

namespace GameServer
{
    public static class Program
    {
        /// <summary>
        /// Milliseconds between two lockstep frames (the client plays one turn every 2 x 0.033 s).
        /// </summary>
        private const int FrameMilliseconds = 66;

        /// <summary>
        /// Held while a message is handled and while the clock ticks, so all state is touched by one
        /// thread at a time.
        /// </summary>
        public static readonly object Gate = new object();
        public static readonly Random Random = new Random();

        private static readonly JsonSerializerOptions m_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args)
        {
            int httpPort = args.Length > 0 ? int.Parse(args[0]) : 18080;
            int tcpPort = args.Length > 1 ? int.Parse(args[1]) : 18081;
            int udpPort = args.Length > 2 ? int.Parse(args[2]) : 18082;
            string configDir = args.Length > 3 ? args[3] : Path.Combine(AppContext.BaseDirectory, "config");

            GameConfig.Load(configDir);
            LoginService.Start(httpPort, tcpPort);
            GameService.Start(tcpPort);
            FightService.Start(udpPort);
            Console.WriteLine("GameServer: login http://127.0.0.1:{0}/, game tcp 127.0.0.1:{1}, fight udp 127.0.0.1:{2}", httpPort, tcpPort, udpPort);

            // The clock: pairs waiting players and runs the rooms' frames.
            Stopwatch clock = Stopwatch.StartNew();
            long next = 0;
            while (true)
            {
                next += FrameMilliseconds;
                int wait = (int)(next - clock.ElapsedMilliseconds);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
                lock (Gate)
                {
                    GameService.Tick();
                    FightService.Tick();
                }
            }
        }

        /// <summary>
        /// One line per message: time, link, direction, id, class, peer and the body as JSON.
        /// </summary>
        public static void Log(string link, string direction, object id, string peer, object vo)
        {
            string body = vo is string text ? text : JsonSerializer.Serialize(vo, vo.GetType(), m_json);
            string name = vo is string ? string.Empty : vo.GetType().Name + " ";
            Console.WriteLine("{0:HH:mm:ss.fff} {1} {2} {3} {4} {5}{6}", DateTime.Now, link, direction, id, peer, name, body);
        }

        /// <summary>
        /// Decodes the body of a received message (its header already read) and logs it.
        /// </summary>
        public static T Decode<T>(string link, string peer, ByteBuf buf)
        {
            T vo = ProtoUtil.decode<T>(buf);
            Log(link, "in", buf.BufType, peer, vo);
            return vo;
        }

        /// <summary>
        /// Reads the 4-byte id and 2-byte sequence number that ProtoUtil.encode writes.
        /// </summary>
        public static ByteBuf Message(byte[] data)
        {
            ByteBuf buf = new ByteBuf(data);
            buf.BufType = buf.ReadInt();
            buf.BufNo = buf.ReadShort();
            return buf;
        }

        public static string NewKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
