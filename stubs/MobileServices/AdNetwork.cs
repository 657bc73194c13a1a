// Stand-in for the mobile ad network: no rewarded video is ever ready unless a test's own
// ProvideVideoForTest() supplies one.
using System;

public static class AdNetwork {
    public static bool IsVideoReady { get; private set; }

    public static void ShowVideo(Action<bool> finished) {
        bool shown = IsVideoReady;
        IsVideoReady = false;
        finished(shown);
    }

    public static void ProvideVideoForTest() {
        IsVideoReady = true;
    }

    public static void Reset() {
        IsVideoReady = false;
    }
}
