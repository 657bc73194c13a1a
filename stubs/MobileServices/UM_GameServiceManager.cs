// Stand-in for the mobile game-services library: connects locally, keeps the best score of each
// leaderboard on this device and shows the leaderboards in the log.
using System.Collections.Generic;
using UnityEngine;

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager> {
    readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

    public bool IsConnected { get; private set; }

    public void Connect() {
        IsConnected = true;
        Debug.Log("Game services: connected (local player)");
    }

    public void SubmitScore(string leaderboardId, long score) {
        long best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = score;
    }

    public long GetBestScore(string leaderboardId) {
        long best;
        return bestScores.TryGetValue(leaderboardId, out best) ? best : 0;
    }

    public void ShowLeaderBoardsUI() {
        Debug.Log("Leaderboards: " + bestScores.Count);
        foreach (KeyValuePair<string, long> board in bestScores) Debug.Log("Leaderboard " + board.Key + ": " + board.Value);
    }

    public static void Reset() {
        Instance.IsConnected = false;
        Instance.bestScores.Clear();
    }
}
