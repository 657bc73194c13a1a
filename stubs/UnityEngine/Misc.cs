// Stand-in for the game engine (UnityEngine): Time, Input, KeyCode, Debug, Application, SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
    public static class Time {
        internal static double t, ut;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)t;
        public static int frameCount { get; private set; }

        // One frame; FixedUpdate runs once per frame, so the fixed step is the frame's step.
        internal static void Advance(float dt) {
            frameCount++;
            unscaledDeltaTime = fixedDeltaTime = dt;
            deltaTime = dt * timeScale;
            t += deltaTime; ut += dt;
        }
        internal static void Reset() { t = ut = 0; deltaTime = unscaledDeltaTime = 0; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; }
    }

    public static class Input {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        /// <summary>
        /// GetKey reads the same set as GetKeyDown, so both give the same answer. In Unity, GetKey
        /// stays true on every frame a key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => Engine.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
    }

    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Debug {
        public static void Log(object message) => Engine.Write("", message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.Write("Error: ", message);
        public static void LogError(object message, Object context) => LogError(message);
    }

    public static class Application {
        public static string version => Engine.Version;
        public static string identifier => Engine.Identifier;
        public static string persistentDataPath => Engine.PersistentDataPath;
        /// <summary>
        /// OpenURL and Quit only write a log line here. In Unity, they open the address and end the
        /// player.
        /// </summary>
        public static void OpenURL(string url) => Engine.Write("", "OpenURL: " + url);
        public static void Quit() => Engine.Write("", "Application.Quit");
    }

    public static class SystemInfo {
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }
}
