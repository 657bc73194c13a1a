// Stand-in for the social sign-in service: signs in the device's local user and logs shares.
using System;
using UnityEngine;

public static class SignInService {
    public static bool IsSignedIn { get; private set; }

    public static void SignIn(Action<string> signedIn) {
        IsSignedIn = true;
        signedIn(Environment.UserName + "@localhost");
    }

    public static void Share(string text) {
        Debug.Log("Share: " + text);
    }

    public static void Reset() {
        IsSignedIn = false;
    }
}
