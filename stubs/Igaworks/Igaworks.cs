// Stand-in for IgaworksUnityAOS, the Adbrix analytics SDK: there is no analytics server here; each
// call logs what it got. Written from the game's calls, not the SDK's code.
using System;
using UnityEngine;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static Action<string> OnReceiveDeferredLink;

        public static void InitPlugin() { Log("InitPlugin"); }

        static void Log(string message) { Debug.Log("[Adbrix] " + message); }

        public static class Common
        {
            public static void startApplication() { Log("startApplication"); }
            public static void startSession() { Log("startSession"); }
            public static void endSession() { Log("endSession"); }
            public static void setDeferredLinkListener() { Log("setDeferredLinkListener"); }
            public static void setUserId(string userId) { Log("setUserId " + userId); }
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string name) { Log("firstTimeExperience " + name); }
            public static void retention(string name) { Log("retention " + name); }
            public static void retention(string name, string subName) { Log("retention " + name + " " + subName); }
            public static void buy(string name) { Log("buy " + name); }

            public static void purchase(string orderID, string productID, string productName, double price, int quantity, string currency, string category)
            {
                Log(string.Join(" ", "purchase", orderID, productID, productName, price, quantity, currency, category));
            }
        }
    }
}
