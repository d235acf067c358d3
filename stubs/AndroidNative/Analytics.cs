// Stand-in for Stan's Assets Google Analytics (SA.Analytics.Google) and Android Native Firebase analytics
// (SA.AndroidNative.Firebase): nothing is sent; each hit and event is printed ("Analytics: ...").
using UnityEngine;

namespace SA.Analytics.Google
{
    public static class Manager
    {
        public static Client Client { get; } = new Client();

        public static void StartTracking() { Debug.Log("Analytics: start tracking"); }
    }

    public class Client
    {
        public void SendEventHit(string category, string action, string label = null, int value = -1)
        {
            Debug.Log("Analytics: event " + category + " " + action + " " + label + " " + value);
        }

        public void SendTransactionHit(string id, string affiliation, string currencyCode, float revenue, float shipping, float tax)
        {
            Debug.Log("Analytics: transaction " + id + " " + affiliation + " " + currencyCode + " " + revenue + " " + shipping + " " + tax);
        }

        public void SendScreenHit(string screenName) { Debug.Log("Analytics: screen " + screenName); }
    }
}

namespace SA.AndroidNative.Firebase
{
    public static class Analytics
    {
        public static void LogEvent(string eventName) { Debug.Log("Analytics: Firebase event " + eventName); }
    }
}
