/*
 * Tests the client network layer with no game server. Messages are encoded and then read back
 * through the same 6-byte header the sockets use. A loopback UdpClient receives the heartbeat and
 * answers with a frame, a TCP connect to a host that does not parse must end in the timeout event,
 * and a local HttpListener receives the posted form. Each test that uses NetManager resets
 * PlayerLoop and disposes the singleton before and after it, so no test inherits another's sockets
 * or handlers. GameRun.UntilNet waits for each asynchronous result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BelriLix;
using cocosocket4unity;
using Network;
using ProtoVO;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Reads the 6-byte header as the socket clients do before a handler decodes the body.
        /// </summary>
        private static T Receive<T>(ByteBuf buffer)
        {
            // The header is read back from the raw bytes rather than copied from the encoder's
            // properties, so a header that is written wrong fails the two asserts below before the
            // body is decoded.
            ByteBuf received = new ByteBuf(buffer.GetRaw());
            received.BufType = received.ReadInt();
            received.BufNo = received.ReadShort();
            Assert.Equal(buffer.BufType, received.BufType);
            Assert.Equal(buffer.BufNo, received.BufNo);
            return ProtoUtil.decode<T>(received);
        }

        [Fact]
        public void MessagesKeepEveryFieldThroughEncodeAndDecode()
        {
            C2SPlayerAction request = new C2SPlayerAction();
            // 1L << 40 needs more than 32 bits, and -55000 and 70000 fall outside the 16-bit
            // range, so a field that is narrowed or loses its sign would fail the comparison
            // below.
            request.playerAction = new PlayerAction
            {
                type = 1, playerId = 1L << 40, raceId = 2, monsterId = 3, level = 4, x = -55000, y = 6,
                z = 70000, angle = 180, skillId = 9, entityId = 10,
            };
            ByteBuf buffer = ProtoUtil.encode(Game.FIGHT_ROOM_PLAYER_ACTION, true, request);
            // With the flag true the encoder gives a nonzero BufNo, and Receive checks that this
            // number survives the header.
            Assert.True(buffer.BufNo > 0);
            PlayerAction action = Receive<C2SPlayerAction>(buffer).playerAction;
            // Object arrays compare the boxed values, so each expected literal also fixes the
            // field's type: a playerId that decoded as int would not equal the boxed long 1L <<
            // 40.
            Assert.Equal(new object[] { 1, 1L << 40, 2, 3, 4, -55000, 6, 70000, 180, 9, 10 },
                new object[] { action.type, action.playerId, action.raceId, action.monsterId, action.level, action.x,
                    action.y, action.z, action.angle, action.skillId, action.entityId });

            S2CEntryFightRoom room = new S2CEntryFightRoom { randomSeed = 12345 };
            // Two players, each with nested repeated lists and a nested message inside a repeated
            // message, check that the lists keep their order and that the two players' entries do
            // not merge.
            for (int i = 1; i <= 2; i++)
            {
                FightPlayer player = new FightPlayer { playerId = 100 + i, playerName = "p" + i, campType = i };
                player.monsterId.AddRange(new[] { 201, 202 });
                player.magicId.Add(301);
                player.formationBuffs.AddRange(new[] { 0x305, 0x402 });
                FightMonsterInfo info = new FightMonsterInfo { monsterId = 201 };
                info.monsterAttr.Add(new FightMonsterAttr { id = 1, value = 25000 });
                player.monsterInfo.Add(info);
                room.fightPlayers.Add(player);
            }
            S2CEntryFightRoom decoded = Receive<S2CEntryFightRoom>(ProtoUtil.encode(Game.FIGHT_ROOM_ENTRY, false, room));
            Assert.Equal(12345, decoded.randomSeed);
            Assert.Equal(2, decoded.fightPlayers.Count);
            for (int i = 0; i < 2; i++)
            {
                FightPlayer player = decoded.fightPlayers[i];
                // 101L + i is a long, so playerId must decode as a long; the name and camp follow
                // from i + 1.
                Assert.Equal(new object[] { 101L + i, "p" + (i + 1), i + 1 }, new object[] { player.playerId, player.playerName, player.campType });
                Assert.Equal(new[] { 201, 202 }, player.monsterId);
                Assert.Equal(new[] { 301 }, player.magicId);
                Assert.Equal(new[] { 0x305, 0x402 }, player.formationBuffs);
                Assert.Equal(201, player.monsterInfo[0].monsterId);
                Assert.Equal(new[] { 1, 25000 }, new[] { player.monsterInfo[0].monsterAttr[0].id, player.monsterInfo[0].monsterAttr[0].value });
            }
        }

        [Fact]
        public void UdpSendsTheHeartbeatAndHandsTheReplyToTheHandler()
        {
            PlayerLoop.Reset();
            Singleton<NetManager>.Despose();
            // Port 0 lets the system pick a free loopback port, which Connect reads back from
            // LocalEndPoint.
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                NetManager net = Singleton<NetManager>.Instance;
                S2CFightFrameData received = null;
                // The handler is registered before Connect, so a frame that arrives early is still
                // passed to the decode below.
                net.AddMsgEvent(Game.FIGHT_ROOM_FRAME_DATA, msg => received = ProtoUtil.decode<S2CFightFrameData>(msg));
                net.Connect(NetSocketType.Udp, "127.0.0.1", ((IPEndPoint)server.Client.LocalEndPoint).Port, true);

                // UdpProxy sends its first heartbeat 2 s of game time after Connect.
                GameRun.UntilNet(() => server.Available > 0);
                IPEndPoint client = null;
                // Receive fills client with the address the heartbeat came from, and the reply is
                // sent back to that address.
                ByteBuf heartbeat = new ByteBuf(server.Receive(ref client));
                Assert.Equal((int)Game.FIGHT_ROOM_HEARTBEAT, heartbeat.ReadInt());
                // The heartbeat carries BufNo 0, in contrast to the nonzero number that an encode
                // with the flag true gives.
                Assert.Equal(0, heartbeat.ReadShort());
                Assert.NotNull(ProtoUtil.decode<C2SFightHeartbeat>(heartbeat));

                S2CFightFrameData frame = new S2CFightFrameData { frameData = new FrameData { frameIndex = 1, state = 1 } };
                frame.frameData.playerActions.Add(new PlayerAction { type = 2, raceId = 7, monsterId = 201 });
                ByteBuf reply = ProtoUtil.encode(Game.FIGHT_ROOM_FRAME_DATA, false, frame);
                // Only ReadableBytes of the raw array are sent, so any unused capacity beyond the
                // message is not sent.
                server.Send(reply.GetRaw(), reply.ReadableBytes(), client);
                GameRun.UntilNet(() => received != null);
                // The client is shut down before the asserts run, so a failing assert does not
                // leave the UDP proxy running.
                net.ShutDown();

                Assert.NotNull(received);
                Assert.Equal(new[] { 1, 1, 2, 7, 201 }, new[] { received.frameData.frameIndex, received.frameData.state,
                    received.frameData.playerActions[0].type, received.frameData.playerActions[0].raceId,
                    received.frameData.playerActions[0].monsterId });
            }
            Singleton<NetManager>.Despose();
        }

        /// <summary>
        /// An address that does not parse ends the TCP connect with its timeout event, so the
        /// game retries instead of staying in Connecting.
        /// </summary>
        [Fact]
        public void AnAddressThatDoesNotParseEndsTheConnectWithItsTimeout()
        {
            PlayerLoop.Reset();
            Singleton<NetManager>.Despose();
            NetManager net = Singleton<NetManager>.Instance;
            int timeOuts = 0;
            // The callback is set before Connect, so the timeout cannot fire before it is
            // attached.
            net.Tcp.OnConnectTimeOut = () => timeOuts++;
            net.Connect(NetSocketType.Tcp, "not-an-address", 18081, true);
            GameRun.UntilNet(() => timeOuts > 0);
            net.ShutDown();
            Singleton<NetManager>.Despose();
        }

        [Fact]
        public async Task HttpPostsTheJsonFormFieldAndHandsBackTheBody()
        {
            PlayerLoop.Reset();
            Singleton<NetManager>.Despose();
            // The probe binds port 0 to get a free port and releases it at once, so the
            // HttpListener can then take the same port under an http prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // The server task takes one request, returns the whole form body as text, and
                // answers with a fixed JSON body that the callback must receive unchanged.
                Task<string> served = Task.Run(async () =>
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] body = Encoding.UTF8.GetBytes("{\"result\":0}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    return form;
                });

                Singleton<NetManager>.Instance.InitHttp();
                // The token holds & and =, so the post has to escape it; unescaped,
                // ParseQueryString would split it into extra fields.
                Dictionary<string, string> dic = new Dictionary<string, string> { { "account", "a1" }, { "token", "t&k=1" } };
                string text = null;
                Singleton<NetManager>.Instance.RequestPost(url + "authentication", "data", dic, t => text = t);
                GameRun.UntilNet(() => text != null);

                Assert.Equal("{\"result\":0}", text);
                var fields = System.Web.HttpUtility.ParseQueryString(await served);
                // Exactly one form field, named by the argument "data", carries the whole
                // dictionary as JSON.
                Assert.Equal(new[] { "data" }, fields.AllKeys);
                LitJson.JsonData data = LitJson.JsonMapper.ToObject(fields["data"]);
                Assert.Equal(new[] { "a1", "t&k=1" }, new[] { (string)data["account"], (string)data["token"] });
            }
            Singleton<NetManager>.Despose();
        }
    }
}
