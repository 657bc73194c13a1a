/*
 * Panel that shows itself when the data manager says an update is needed, and hides otherwise. It
 * checks at Start and whenever the data manager raises its version event. It asks the data manager
 * to fetch the server bundle identifier at Start, on regaining focus, on resume and before opening
 * the store page.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class VerifyLastVersionPanel : Panel
{
    public override void OnEnable()
    {
        base.OnEnable();
        // Each raise of this event reruns the check.
        PersistentSingleton<DataManager>.Instance.evtVersionCondeUpdated += VerifiyBundle;

    }
    public void OnDisable()
    {
        if (!PersistentSingleton<DataManager>.IsNull)
        {
            PersistentSingleton<DataManager>.Instance.evtVersionCondeUpdated -= VerifiyBundle;
        }
    }

    public void ShowPanel()
    {
        Singleton<GUIManager>.Instance.ShowPanel(this);
    }

    public void HidePanel()
    {
        Singleton<GUIManager>.Instance.HidePanel(this);
    }

    public void Start()
    {
        // The first check uses whatever version data is already present; the fetch that follows
        // can lead to a later check through the event.
        VerifiyBundle();
        PersistentSingleton<DataManager>.Instance.GetServerBundleIdentifier();
    }

    public void VerifiyBundle()
    {
        if(PersistentSingleton<DataManager>.Instance.NeedsUpdate(false))
        {
            ShowPanel();
        }
        else
        {
            HidePanel();
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Refetched on regaining focus, so an update installed while the app was in the
            // background can be noticed.
            PersistentSingleton<DataManager>.Instance.GetServerBundleIdentifier();
        }
        
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app has resumed.
        if (!pauseStatus)
        {
            PersistentSingleton<DataManager>.Instance.GetServerBundleIdentifier();
        }
    }

    public void CheckForUpdate()
    {
        PersistentSingleton<DataManager>.Instance.GetServerBundleIdentifier();
        // Opens the Android store listing through a market URI.
        Application.OpenURL("market://details?id=com.example.puppyWithAnAk47");
    }
}
