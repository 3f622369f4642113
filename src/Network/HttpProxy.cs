using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

namespace Network
{
    /// <summary>
    /// Makes HTTP form posts in coroutines and hands the reply body, or "-1" on any failure, to
    /// the callback.
    /// </summary>
    public class HttpProxy : MonoBehaviour
    {
        public static HttpProxy Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Posts each pair as a form field.
        /// </summary>
        public void RequestPost(string url, Dictionary<string, string> keyValue, Action<string> callback)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> pair in keyValue)
            {
                form.AddField(pair.Key, pair.Value);
            }
            StartCoroutine(Post(url, form, callback));
        }

        /// <summary>
        /// Posts one form field jsonKey holding jsonValue as JSON.
        /// </summary>
        public void RequestPost(string url, string jsonKey, Dictionary<string, string> jsonValue, Action<string> callback)
        {
            WWWForm form = new WWWForm();
            form.AddField(jsonKey, JsonMapper.ToJson(jsonValue));
            StartCoroutine(Post(url, form, callback));
        }

        private IEnumerator Post(string url, WWWForm form, Action<string> callback)
        {
            using (UnityWebRequest request = UnityWebRequest.Post(url, form))
            {
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log("--------HttpProxy [Post] " + url + " " + request.error);
                    callback("-1");
                }
                else
                {
                    callback(request.downloadHandler.text);
                }
            }
        }
    }
}
