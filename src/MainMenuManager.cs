/*
 * Runs the main menu. It hides the golden shotgun image once progress says it was awarded. It
 * hides the Facebook button if the player is already logged in or when the login event arrives.
 * Buttons call it to log in and to show leaderboards.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class MainMenuManager : MonoBehaviour {

    public GameObject fbButton;
    public GameObject goldenShotgunImage;

    public void OnEnable()
    {
        Singleton<FBManager>.Instance.evtFBLoggedIn += DoFBLogginIn;
    }

    public void OnDisable()
    {
        // Checked first so that unsubscribing does not go through Instance once FBManager reports
        // null.
        if(!Singleton<FBManager>.IsNull)
        {
            Singleton<FBManager>.Instance.evtFBLoggedIn -= DoFBLogginIn;
        }
    }
    public void Start()
    {
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isGoldenShotgunAwarded)
        {
            goldenShotgunImage.SetActive(false);
        }

        // Covers a login that completed before this menu subscribed to the event.
        if(Singleton<FBManager>.Instance.IsLoggedIn())
        {
            DoFBLogginIn();
        }
    }

    private void DoFBLogginIn()
    {
        fbButton.SetActive(false);
    }

    public void FBLoginIn()
    {
        Singleton<FBManager>.Instance.LogIn();
    }

    public void ShowLeaderboards()
    {
        // Leaderboards open only when already connected; otherwise this press only starts
        // connecting.
        if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.IsConnected)
        {
            SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
        }
        else
        {
            SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
        }
    }


}
