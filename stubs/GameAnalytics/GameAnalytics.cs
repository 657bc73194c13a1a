// Stand-in for the GameAnalytics SDK: records every event it is given in Events and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK {
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public class GAEvent {
        public string kind;
        public string text;
        public float value;
    }

    public static class GameAnalytics {
        public static readonly List<GAEvent> Events = new List<GAEvent>();

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score) {
            Record("Progression", status + ":" + progression01 + ":" + progression02 + ":" + progression03, score);
        }

        public static void NewDesignEvent(string eventName, float value) {
            Record("Design", eventName, value);
        }

        /// <summary>
        /// In this stub receipt and signature are dropped, while the real SDK sends them for
        /// purchase validation.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) {
            Record("Business", currency + ":" + itemType + ":" + itemId + ":" + cartType, amount);
        }

        public static void Reset() {
            Events.Clear();
        }

        static void Record(string kind, string text, float value) {
            Events.Add(new GAEvent { kind = kind, text = text, value = value });
            Debug.Log("GameAnalytics " + kind + ": " + text + " = " + value);
        }
    }
}
