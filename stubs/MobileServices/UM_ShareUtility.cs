// Stand-in for the mobile-services library's sharing: logs what would be shared.
using UnityEngine;

public static class UM_ShareUtility {
    public static void TwitterShare(string status) {
        Debug.Log("TwitterShare: " + status);
    }
}
