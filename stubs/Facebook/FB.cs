// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no network; answers as a player who has not signed in
// (login cancelled). Only a test's own call, FB.StandInSignIn(userJson, friendsJson), signs a stand-in player in:
// then login succeeds, graph queries for "me" and "me/friends" answer with those JSON texts, and invites complete.
// Answers come at once, inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult { }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }

    public static class FB
    {
        static string userJson, friendsJson;

        static FB() { UnityEngine.StandInPlayer.OnReset += () => { userJson = friendsJson = null; IsInitialized = IsLoggedIn = false; }; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>Test hook (stand-in only, not the SDK's API; internal, so only the tests reach it): a stand-in player who will sign in on the next login.
        /// userJson answers graph queries on "me", friendsJson (a {"data":[...]} page) those on "me/friends".</summary>
        internal static void StandInSignIn(string userJson, string friendsJson)
        {
            FB.userJson = userJson;
            FB.friendsJson = friendsJson;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Debug.Log("Facebook: init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("Facebook: login " + string.Join(",", permissions ?? Enumerable.Empty<string>()));
            IsLoggedIn = userJson != null;
            callback?.Invoke(IsLoggedIn ? new Result("{\"user_id\":" + JsonConvert.ToString(UserId()) + "}") : Result.Cancel());
        }

        public static void LogOut()
        {
            Debug.Log("Facebook: logout");
            IsLoggedIn = false;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("Facebook: API " + method + " " + query);
            string path = query.TrimStart('/').Split('?')[0];
            string answer = !IsLoggedIn ? null : path == "me" ? userJson : path == "me/friends" ? friendsJson : null;
            callback?.Invoke(answer != null ? new Result(answer) : Result.Fail(IsLoggedIn ? "Unsupported graph query" : "Not logged in"));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("Facebook: app request " + title + ": " + message);
            if (!IsLoggedIn) { callback?.Invoke(Result.Cancel()); return; }
            var friends = Field(friendsJson, "data") as IEnumerable<object> ?? Enumerable.Empty<object>();
            var ids = to ?? friends.OfType<IDictionary<string, object>>().Select(f => f.TryGetValue("id", out var id) ? Convert.ToString(id) : "");
            callback?.Invoke(new Result(JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["request"] = "1", ["to"] = ids.ToList(), ["didComplete"] = true, ["callback_id"] = "1",
            })));
        }

        static string UserId() => Convert.ToString(Field(userJson, "id"));

        static object Field(string json, string key)
        {
            object value = null;
            new Result(json).ResultDictionary?.TryGetValue(key, out value);
            return value;
        }
    }

    class Result : IGraphResult, ILoginResult, IAppRequestResult
    {
        public Result(string raw) { RawResult = raw; }

        public static Result Cancel() => new Result(string.Empty) { Cancelled = true };
        public static Result Fail(string error) => new Result(string.Empty) { Error = error };

        public string Error { get; private set; }
        public string RawResult { get; }
        public bool Cancelled { get; private set; }
        public IDictionary<string, object> ResultDictionary => string.IsNullOrEmpty(RawResult) ? null : ANMiniJSON.Json.Deserialize(RawResult) as IDictionary<string, object>;
    }
}
