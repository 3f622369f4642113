// Stand-in for the Unity engine (UnityEngine.Networking and WWWForm): an HTTP POST of a form, done
// for real with HttpClient on a background task; the coroutine that yields the operation resumes
// once isDone. Only what the game's HttpProxy uses.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data = new byte[0];

        public byte[] data { get { return m_data; } }

        public string text { get { return Encoding.UTF8.GetString(m_data); } }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal volatile bool m_finished;

        public UnityWebRequest webRequest { get; internal set; }

        public override bool isDone { get { return m_finished; } }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private string m_url;
        private WWWForm m_form;
        private UnityWebRequestAsyncOperation m_operation;

        public string url { get { return m_url; } }

        public string method { get; private set; }

        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get { return responseCode >= 400; } }

        public bool isDone { get { return m_operation != null && m_operation.isDone; } }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { m_url = uri, m_form = formData, method = "POST" };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            m_operation = op;
            Task.Run(async () =>
            {
                try
                {
                    using (FormUrlEncodedContent content = new FormUrlEncodedContent(m_form != null ? m_form.m_fields : new List<KeyValuePair<string, string>>()))
                    using (HttpResponseMessage response = await s_client.PostAsync(m_url, content))
                    {
                        responseCode = (long)response.StatusCode;
                        downloadHandler.m_data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                finally
                {
                    op.m_finished = true;
                }
            });
            return op;
        }

        public void Dispose()
        {
        }
    }
}
