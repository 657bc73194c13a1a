/*
 * Button handler that passes textToShare to FBManager's Share method.
 */
using MoreMountains.Tools;
using UnityEngine;

public class BtnFacebookShare : MonoBehaviour
{
    public string textToShare = "Puppy with an AK-47";

    public void Share()
    {
        Singleton<FBManager>.Instance.Share(textToShare);
    }
}
