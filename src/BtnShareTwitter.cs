/*
 * Button handler that shares shareThis through UM_ShareUtility.TwitterShare.
 */
using UnityEngine;

public class BtnShareTwitter : MonoBehaviour
{
    public string shareThis = "Puppy with an AK-47";

	public void Share()
    {
        UM_ShareUtility.TwitterShare(shareThis);
    }
}
