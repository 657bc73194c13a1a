/*
 * Coin shop panel that rebuilds its CoinItemGUI rows from DataPersistent.coinsPacks each time it
 * is shown. Show runs the base panel logic and then rebuilds. ShowPanel rebuilds first, then asks
 * GUIManager to show the panel and reports the visit to DataManager as "CoinsPanel".
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PanelCoins : Panel
{
    public Transform coinItemsContainer;
    
    public CoinItemGUI coinItemGUIPrefab;

    public override void Show()
    {
        base.Show();
        Debug.Log("XXXXXXXXXXXXXXXXXXX");
        PopulateCoinsPanel();
    }

    public void ShowPanel()
    {
        PopulateCoinsPanel();
        Singleton<GUIManager>.Instance.ShowPanel(this);
        PersistentSingleton<DataManager>.Instance.SceneVisited("CoinsPanel");
    }
    
    public void HidePanel()
    {
        Singleton<GUIManager>.Instance.HidePanel(this);
    }

    private void PopulateCoinsPanel()
    {
       Debug.Log("xxxxxxxxxxxxxxxx");
        // Children are gathered into a list before destroying, so the transform hierarchy is not
        // changed while it is being iterated. Unity's Destroy takes effect at the end of the
        // frame.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in coinItemsContainer)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));
        
        PersistentSingleton<DataManager>.Instance.DataPersistent.coinsPacks.ForEach(y =>
        {
            // Creates one row per pack, in list order.
            var coinGui = Instantiate(coinItemGUIPrefab.gameObject, coinItemsContainer.position, coinItemsContainer.rotation);
            coinGui.transform.SetParent(coinItemsContainer);
            // SetParent keeps world scale by default, so local scale is reset to 1 under a scaled
            // container.
            coinGui.transform.localScale = new Vector3(1,1,1);
            var script = coinGui.GetComponent<CoinItemGUI>();
            
            // A prefab without CoinItemGUI leaves a row that is never filled in.
            if (script != null)
            {
                script.Set(y);
            }
        });   
    }
}
