// Stand-in for the game's HTTP login service (the authentication address in
// Resources/serverpath.json): the form field "data" holds the account fields as JSON
// (src/CellWar/LoginServer.cs); the reply names the game server to connect to.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    public static class LoginService
    {
        public static void Start(int httpPort, int tcpPort)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    try
                    {
                        Answer(context, tcpPort);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("http error " + e.Message);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// result 0 with a connect key, the game server's address and the account; result 1 for an
        /// empty token. An empty account (a first start) becomes the signed-in user's name.
        /// </summary>
        private static void Answer(HttpListenerContext context, int tcpPort)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string peer = context.Request.RemoteEndPoint.ToString();
            string data = HttpUtility.ParseQueryString(body)["data"] ?? "{}";
            Program.Log("http", "in", context.Request.Url.AbsolutePath, peer, data);

            JsonElement fields = JsonDocument.Parse(data).RootElement;
            string reply;
            if (Field(fields, "token") == string.Empty)
            {
                reply = JsonSerializer.Serialize(new { result = 1 });
            }
            else
            {
                string account = Field(fields, "account");
                if (account == string.Empty)
                {
                    account = Field(fields, "platNickname");
                }
                lock (Program.Gate)
                {
                    GameService.Open(account);
                }
                reply = JsonSerializer.Serialize(new { result = 0, connectKey = Program.NewKey(), gameAddr = "127.0.0.1:" + tcpPort, account = account });
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            Program.Log("http", "out", context.Request.Url.AbsolutePath, peer, reply);
        }

        private static string Field(JsonElement fields, string name)
        {
            JsonElement value;
            return fields.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
        }
    }
}
