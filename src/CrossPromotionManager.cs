/*
 * Persistent singleton that fetches one cross-promotion ad at startup. Start posts the game id,
 * store, orientation and a device string to crosspromotionUrl. The reply text is split on '|',
 * with the first field used as the click link and the second as an image URL. The image is then
 * downloaded into AdData. Once loaded, GetAdData returns it, and showCrossPromotionAd fires unless
 * a listener has already marked the ad shown through IsAdBeenShown.
 */
using System;
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionManager : PersistentSingleton<CrossPromotionManager>
{
    public event Action<AdData> showCrossPromotionAd;

    public string crosspromotionUrl;
    public Orientation orientation;    

    /// <summary>
    /// Start always sets this to Google before building the request.
    /// </summary>
    private Store store;
    private AdData _adData;
    private bool _isLoaded;
    private bool _isAdBeenShown;

    public AdData GetAdData
    {
        get
        {
            // Returns null until LoadImage succeeds, so callers can treat null as not ready.
            if (!_isLoaded)
            {
                return null;
            }
            return _adData;
        }
    }

    public bool IsAdBeenShown
    {
        get
        {
            return _isAdBeenShown;
        }
        set
        {
            _isAdBeenShown = value;            
        }
    }

    void Start () {
        store = Store.Google;
        StartCoroutine(LoadData(crosspromotionUrl));
    }

    IEnumerator LoadData(string url)
    {
        WWWForm form = new WWWForm();
        form.AddField("game_id", Application.identifier);
        form.AddField("store", store.ToString());
        form.AddField("orientation", orientation.ToString());
        form.AddField("device", System.Environment.UserName + "_" + SystemInfo.deviceName + "_" + SystemInfo.deviceUniqueIdentifier);
        WWW w = new WWW(url, form);
        yield return w;
        // Request errors are only logged; _isLoaded stays false, so GetAdData keeps returning
        // null.
        if(!String.IsNullOrEmpty(w.error))
        {
            Debug.Log(w.error);
        }
        else
        {            
            Debug.Log("Crosspromotion loaded! " + w.text);
            string[] data = w.text.Split('|');
            if(data.Length >= 2)
            {
                StartCoroutine(LoadImage(data[1], data[0]));
                Debug.Log(data[0] + " " + data[1]);
            }
        }
        w.Dispose();
    }

    IEnumerator LoadImage(string imageUrl, string linkUrl)
    {
        Debug.Log("----> " + imageUrl);
        // Start a download of the given URL
        using (WWW www = new WWW(imageUrl))
        {
            Debug.Log("Loading...");
            // Wait for download to complete
            yield return www;
            if (String.IsNullOrEmpty(www.error))
            {
                
                // assign texture
                _adData = new AdData();
                _adData.linkUrl = linkUrl;
                _adData.texture = www.texture;
                // Set only after both the link and the texture are assigned, so GetAdData never
                // returns a half-filled object.
                _isLoaded = true;

                Debug.Log("Texture loaded!");

                // The event fires only when something has subscribed and no ad has been marked
                // shown yet.
                if(!_isAdBeenShown && showCrossPromotionAd != null)
                {
                    showCrossPromotionAd(_adData);
                }
            }
            else
            {
                // On image failure nothing is stored and GetAdData stays null.
                Debug.Log("Image error:" + www.error);
            }
        }
        
    }

    public enum Store
    {
        Google,
        Apple
    }

    public enum Orientation
    {
        Landscape,
        Portrait
    }

    /// <summary>
    /// The link and texture pair handed to listeners of showCrossPromotionAd.
    /// </summary>
    [Serializable]
    public class AdData
    {
        public string linkUrl;
        public Texture2D texture;
        
    }
}
