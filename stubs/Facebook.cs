// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt). It initializes at the
// next frame, as the SDK does, and logs the player in when asked. It holds the player's incoming
// requests, read at Init from the Graph-shaped JSON file ({"data":[{"id", "from":{"id","name"},
// "message", "data", "created_time"}]}) that FB_REQUESTS names; answers their list, deletes one,
// records and prints the requests sent, and gives blank pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IAppRequestResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        static JsonArray _requests;
        static List<string> _sent = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            string file = Environment.GetEnvironmentVariable("FB_REQUESTS");
            _requests = string.IsNullOrEmpty(file) || !File.Exists(file) ? new JsonArray() : JsonNode.Parse(File.ReadAllText(file))["data"].AsArray();
            Player.Later(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized) throw new InvalidOperationException("FB.Init has not completed");
            IsLoggedIn = true;
            Debug.Log("[Facebook] logged in");
            callback(new Result { RawResult = "{}" });
        }

        /// <summary>
        /// GET /me/apprequests, GET /{id}/picture and DELETE /{request id}.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            string path = query.Split('?')[0];
            if (!IsLoggedIn) result.Error = "Not logged in";
            else if (method == HttpMethod.GET && path == "/me/apprequests") result.RawResult = new JsonObject { ["data"] = _requests.DeepClone() }.ToJsonString();
            else if (method == HttpMethod.GET && path.EndsWith("/picture")) result.Texture = new Texture2D(50, 50);
            else if (method == HttpMethod.DELETE)
            {
                JsonNode request = _requests.FirstOrDefault(r => (string)r["id"] == path.TrimStart('/'));
                if (request != null) _requests.Remove(request);
                if (request != null) result.RawResult = "{\"success\":true}";
                else result.Error = "Unknown request " + path;
            }
            else result.Error = "Unsupported request " + method + " " + query;
            callback(result);
        }

        /// <summary>With no recipients, the friend picker is shown and the player's friends are asked.</summary>
        public static void AppRequest(string message, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Result result = new Result();
            if (!IsLoggedIn) result.Error = "Not logged in";
            else
            {
                string sent = title + " | " + message + " | " + data + " | to " + (to == null ? "friends picked in the dialog" : string.Join(",", to));
                _sent.Add(sent);
                Console.WriteLine("[Facebook] request sent: " + sent);
                result.RawResult = "{\"request\":\"" + _sent.Count + "\"}";
            }
            callback(result);
        }
    }
}
