/*
 * Displays the cross-promotion ad supplied by CrossPromotionManager. While enabled, it listens for
 * the manager's show event. On Start it waits 0.3 s, then shows already-loaded data if no ad has
 * been shown yet, or hides the panel if nothing is loaded. Showing builds a sprite from the
 * texture, fits the image to the texture's aspect ratio, keeps the link for Click and marks the ad
 * as shown in the manager.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionAd : MonoBehaviour
{

    public Image adImage;
    public Transform panel;    
    public Texture2D tex;

    private string _linkUrl;

    private void OnEnable()
    {
        CrossPromotionManager.Instance.showCrossPromotionAd += ShowAd;
    }

    private void OnDisable()
    {
        if (!CrossPromotionManager.IsNull)
        {
            CrossPromotionManager.Instance.showCrossPromotionAd -= ShowAd;
        }
    }

    private void Start()
    {
        StartCoroutine(DoStart());
    }

    private IEnumerator DoStart()
    {
        yield return new WaitForSeconds(0.3f);
        if (CrossPromotionManager.Instance.GetAdData != null)
        {            
            if (!CrossPromotionManager.Instance.IsAdBeenShown)
            {                
                ShowAd(CrossPromotionManager.Instance.GetAdData);
            }
        }
        else
        {
            // When no data is loaded yet the panel starts hidden; a later event from the manager
            // can still show it.
            HideAd();
        }
    }

    void ShowAd(CrossPromotionManager.AdData getAdData)
    {
        tex = getAdData.texture;
        adImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
        // A landscape texture keeps the image width and scales the height. For example, a 400x200
        // texture on a 300-wide image gives 300x150. Otherwise the height is kept and the width is
        // scaled.
        if (tex.width > tex.height)
        {
            float val = adImage.rectTransform.sizeDelta.x;
            adImage.rectTransform.sizeDelta = new Vector2(val, val * ((float)tex.height / tex.width));
        }
        else
        {
            float val = adImage.rectTransform.sizeDelta.y;
            adImage.rectTransform.sizeDelta = new Vector2(val * ((float)tex.width / tex.height), val);
        }
        _linkUrl = getAdData.linkUrl;
        panel.gameObject.SetActive(true);
        // After this flag is set, the manager no longer raises its event and DoStart skips showing
        // the ad.
        CrossPromotionManager.Instance.IsAdBeenShown = true;
    }

    public void HideAd()
    {
        panel.gameObject.SetActive(false);
    }

    public void Click()
    {
        // Click does nothing until an ad has been shown.
        if (_linkUrl != null)
        {
            Application.OpenURL(_linkUrl);
        }
    }
}
