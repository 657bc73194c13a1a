/*
 * Thin wrapper over SignInService. LogIn hands the returned email to
 * DataManager.LoggedInSuccessfull before it raises evtFBLoggedIn, so listeners run after that
 * call.
 */
using System;
using MoreMountains.Tools;

/// <summary>
/// Sign-in and sharing through the sign-in service.
/// </summary>
public class FBManager : Singleton<FBManager>
{
	public event Action evtFBLoggedIn;

	public void LogIn()
	{
		SignInService.SignIn(email =>
		{
			PersistentSingleton<DataManager>.Instance.LoggedInSuccessfull(email);
			if (evtFBLoggedIn != null)
				evtFBLoggedIn();
		});
	}

	public bool IsLoggedIn()
	{
		return SignInService.IsSignedIn;
	}

	public void Share(string text)
	{
		SignInService.Share(text);
	}
}
