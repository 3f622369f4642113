using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BelriLix;
using ConfigData;
using Network;
using ProtoVO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    /// <summary>
    /// Staying connected, against the server stand-in.
    /// </summary>
    public class ConnectionTests
    {
        private const string Main = GameRun.PlayerName;
        private const string Reconnect = "UIRoot/TopUICanvas/TipEntry/TipView/Reconnect/";

        private static TcpProxy Tcp { get { return Singleton<NetManager>.Instance.Tcp; } }

        private static string Key { get { return Singleton<GameData>.Instance.TcpReconnectKey; } }

        /// <summary>
        /// The heartbeat is answered; while the server stalls it goes unanswered, the game shows
        /// the net-fault tip, reconnects and resumes with a new key (1103); once the server knows
        /// the key no more (a restart), the reconnect gets -1 and the socket stays closed.
        /// </summary>
        [Fact]
        public void AMissedHeartbeatReconnectsWithTheKey()
        {
            GameRun.Boot("bo");
            GameRun.Until(() => GameRun.Find(Main) != null);
            int ticks = 0;
            List<int> results = new List<int>();
            Action tick = Tcp.OnHeartTick;
            Action<int, string> confirm = Tcp.OnReconnectConfirm;
            Tcp.OnHeartTick = () => { ticks++; tick(); };
            Tcp.OnReconnectConfirm = (result, key) => { results.Add(result); confirm(result, key); };
            GameRun.Until(() => ticks == 1, 30);
            string first = Key;

            lock (GameServer.Program.Gate)
            {
                GameRun.Until(() => GameRun.Find(Reconnect + "NetFaultTip") != null, 30);
            }
            GameRun.Until(() => results.Count == 1);
            Assert.Equal(0, results[0]);
            Assert.Null(GameRun.Find(Reconnect + "NetFaultTip"));
            lock (GameServer.Program.Gate)
            {
                Assert.Equal(GameServer.GameService.Open("bo").ReconnectKey, Key);
                Assert.NotEqual(first, Key);
                GameServer.GameService.Open("bo").ReconnectKey = "restarted";
                GameRun.Until(() => GameRun.Find(Reconnect + "NetFaultTip") != null, 30);
            }
            GameRun.Until(() => results.Count == 2);
            Assert.Equal(-1, results[1]);
            Assert.False(Tcp.Connected);
            Assert.NotNull(GameRun.Find(Reconnect + "NetFaultTip"));
            GameRun.Quit();
        }

        /// <summary>
        /// A second login of the account elsewhere (the host program as a second device) makes
        /// the server send 1104: the first game drops TCP for good and shows tip 602, whose button
        /// returns to the login screen, where the sign-in runs again through SDKSwitch.
        /// </summary>
        [Fact]
        public void ASecondLoginOfTheAccountKicksTheFirst()
        {
            GameRun.Boot("cy");
            GameRun.Until(() => GameRun.Find(Main) != null);
            string tip = Singleton<ConfigDataManager<TipsConfigData>>.Instance.GetConfigData(TipId.KickErrorId).Name;
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(typeof(CellWar.Host.Program).Assembly.Location);
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(Path.Combine(Path.GetTempPath(), "cellwar-test-" + Guid.NewGuid().ToString("N")));
            start.Environment["CELLWAR_USER"] = "cy";
            using (Process second = Process.Start(start))
            {
                second.OutputDataReceived += (sender, e) => { };
                second.BeginOutputReadLine();
                try
                {
                    GameRun.Until(() => GameRun.Text(Reconnect + "NetError/Context") == tip, 60);
                }
                finally
                {
                    second.StandardInput.WriteLine("quit");
                    if (!second.WaitForExit(10000)) second.Kill();
                }
            }
            Assert.False(Tcp.Connected);
            Assert.True(AppSetting.Instance.isRelogin);
            // The kicked game stays off: no heartbeat times out into a reconnect.
            int heartTimeOuts = 0;
            Tcp.OnHeartTimeOut += () => heartTimeOuts++;
            CellWar.Host.Program.Run("wait 25");
            Assert.Equal(0, heartTimeOuts);
            Assert.False(Tcp.Connected);

            CellWar.Host.Program.Run("click " + Reconnect + "NetError/Button");
            GameRun.Until(() => GameRun.Find(Main) == null);
            GameRun.Until(() => GameRun.Find(Main) != null);
            Assert.False(AppSetting.Instance.isRelogin);
            Assert.Null(GameRun.Find(Reconnect + "NetError"));
            Assert.True(Tcp.Connected);
            GameRun.Quit();
        }

        /// <summary>
        /// A pause of a second changes nothing; one longer than 30 s logs out: the screens
        /// and the sockets close, LoginScene loads and the game signs in again (a new key).
        /// </summary>
        [Fact]
        public void ALongPauseLogsOutAndSignsInAgain()
        {
            GameRun.Boot("dee");
            GameRun.Until(() => GameRun.Find(Main) != null);
            string first = Key;
            CellWar.Host.Program.Run("pause 1");
            GameRun.Until(() => true);
            Assert.NotNull(GameRun.Find(Main));
            Assert.True(Tcp.Connected);

            CellWar.Host.Program.Run("pause 31");
            Assert.False(Tcp.Connected);
            GameRun.Until(() => GameRun.Find(Main) == null);
            GameRun.Until(() => GameRun.Find(Main) != null);
            Assert.True(Tcp.Connected);
            Assert.NotEqual(first, Key);
            GameRun.Quit();
        }

        /// <summary>
        /// Quit shuts the sockets; the server sees the connection end.
        /// </summary>
        [Fact]
        public void QuitShutsTheSockets()
        {
            GameRun.Boot("eli");
            GameRun.Until(() => GameRun.Find(Main) != null);
            CellWar.Host.Program.Run("quit");
            Assert.False(Tcp.Connected);
            GameRun.Until(() => { lock (GameServer.Program.Gate) return GameServer.GameService.Open("eli").Connection == null; });
            GameRun.Quit();
        }

        /// <summary>
        /// At the level of the game's NetManager and UdpProxy: signed in and matched over TCP, in
        /// the fight room the heartbeat is answered;
        /// while the link is cut an action and a heartbeat are lost, and once it is back the game
        /// reconnects (11010) and re-sends the action, which then comes back in a frame.
        /// </summary>
        [Fact]
        public void AfterAMissedFightHeartbeatTheGameReconnectsAndResendsItsAction()
        {
            GameRun.Boot("fay");
            GameRun.Quit();
            NetManager net = Singleton<NetManager>.Instance;
            long id = 0;
            S2CStartGame game = null;
            List<int> seen = new List<int>();
            int ticks = 0, reconnects = 0, lost = 0;
            bool cut = false;
            net.AddMsgEvent(Game.AUTH_LOGIN_CHECK, m => id = ProtoUtil.decode<S2CLogin>(m).playerId);
            net.AddMsgEvent(Game.FIGHT_START_GAME, m => game = ProtoUtil.decode<S2CStartGame>(m));
            net.AddMsgEvent(Game.FIGHT_ROOM_FRAME_DATA, m => seen.AddRange(ProtoUtil.decode<S2CFightFrameData>(m).frameData.playerActions.Select(a => a.raceId)));
            net.Udp.OnHeartTick = () => ticks++;
            net.Udp.OnReconnected = () => reconnects++;
            net.Connect(NetSocketType.Tcp, "127.0.0.1", 18081, true);
            net.Send(Game.AUTH_LOGIN_CHECK, false, new C2SLogin { account = "fay" });
            net.Send(Game.MATCH_START, false, new C2SStartMatch());
            GameRun.UntilNet(() => game != null);

            UdpClient[] link = Link(game.fightServerPort, d =>
            {
                lost += cut && (d[0] << 24 | d[1] << 16 | d[2] << 8 | d[3]) == (int)Game.FIGHT_ROOM_HEARTBEAT ? 1 : 0;
                return !cut;
            });
            net.Udp.SetReconnectedKey(id, game.playerKey);
            net.Connect(NetSocketType.Udp, "127.0.0.1", ((IPEndPoint)link[0].Client.LocalEndPoint).Port, true);
            net.Send(Game.FIGHT_ROOM_ENTRY, false, new C2SEntryFightRoom { playerId = id, playerKey = game.playerKey });
            GameRun.UntilNet(() => ticks == 2);
            net.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, new C2SPlayerAction { playerAction = new PlayerAction { type = 1, playerId = id, raceId = 1 } });
            GameRun.UntilNet(() => seen.Contains(1));

            cut = true;
            net.Send(Game.FIGHT_ROOM_PLAYER_ACTION, true, new C2SPlayerAction { playerAction = new PlayerAction { type = 1, playerId = id, raceId = 2 } });
            GameRun.UntilNet(() => lost > 0);
            cut = false;
            GameRun.UntilNet(() => reconnects == 1 && seen.Contains(2));
            net.ShutDown();
            link[0].Dispose();
            link[1].Dispose();
            Singleton<NetManager>.Despose();
        }

        /// <summary>
        /// A datagram link to the server on a port of its own: it passes each datagram, either way,
        /// for which pass holds and drops the others, until its two sockets are closed.
        /// </summary>
        private static UdpClient[] Link(int serverPort, Func<byte[], bool> pass)
        {
            UdpClient near = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            UdpClient far = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            IPEndPoint server = new IPEndPoint(IPAddress.Loopback, serverPort), game = null;
            Action<UdpClient, bool> pump = (from, up) => new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        IPEndPoint sender = null;
                        byte[] d = from.Receive(ref sender);
                        game = up ? sender : game;
                        if (pass(d)) (up ? far : near).Send(d, d.Length, up ? server : game);
                    }
                    catch (SocketException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
            pump(near, true);
            pump(far, false);
            return new[] { near, far };
        }
    }
}
