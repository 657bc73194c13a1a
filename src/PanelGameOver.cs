/*
 * Game-over panel that lists what the player loses from the current level: special powers, ammo
 * stacks and coins. Start chooses the tutorial layout for level ids 0 and 1 and the special canvas
 * for special levels. It then subscribes ShowPanel to the gameplay manager's game-over event.
 * ShowPanel fills the container before showing, and Hide destroys those rows, so each showing
 * starts empty. Other handlers restart, go home, play a rewarded video or continue.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelGameOver : Panel
{
	public CanvasGroup canvasTutorial;
	public CanvasGroup canvasSpecial;
	public Panel noVideoAvailable;

	public SpecialPowerGUI specialPowerPrefab;
	public BonesGUI bonesGUIPrefab;
    public AmmoLostGUI ammoLostGUIPrefab;

    public Transform thingsLostContainer;
	public Transform thingsLostGroup;
	public Transform thingsLostContainerTutorial;
	public Transform thingsLostGroupTutorial;

    public HorizontalLayoutGroup hlg;

    public void Start()
	{
		if (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 0 || PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId == 1)
		{
			canvas = canvasTutorial;
			thingsLostContainer = thingsLostContainerTutorial;
			thingsLostGroup = thingsLostGroupTutorial;
		}
        //pass special level
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel)
        {
            // This check runs after the tutorial case, so a special level swaps in the special
            // canvas but keeps whichever containers were chosen above.
            canvas = canvasSpecial;
        }
	
        GamePlayLevelManager.Instance.evtGameOver += ShowPanel;
    }

    public override void Hide()
    {
        Debug.Log("XXXXXXXX");
        List<GameObject> children = new List<GameObject>();
        // Children are gathered into a list first and destroyed afterwards, so the transform is
        // not changed while it is being enumerated.
        foreach (Transform child in thingsLostContainer)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));


		base.Hide();
    }

    public void ShowPanel()
    {
        Populate();
        Singleton<GUIManager>.Instance.ShowPanel(this);
    }

    public void Restart()
	{
		Singleton<AllSceneManager>.Instance.GoToGamePlay();
	}

    public void GoHome()
	{
		Singleton<AllSceneManager>.Instance.GoToLevelSelector();
	}

    public void WatchMovie()
    {
        if (PersistentSingleton<AdsManager>.Instance.IsVideoReady)
        {
            PersistentSingleton<AdsManager>.Instance.ShowVideo();
        }
        else
        {
            // With no video ready, a separate notice panel is shown instead.
            Singleton<GUIManager>.Instance.ShowPanel(noVideoAvailable);
        }

    }

    public void JustContinue()
    {
        GamePlayLevelManager.Instance.GiveReward();
    }

    void Populate()
    {
        int childs = 0;
        PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.specialPowers.ForEach(y => {

            // Each row is parented at creation and pushed to local z -3 in front of the container.
            SpecialPowerGUI specialPower = Instantiate(specialPowerPrefab.gameObject, Vector3.zero, Quaternion.identity, thingsLostContainer).GetComponent<SpecialPowerGUI>();
            specialPower.SpecialPower = y;
            specialPower.transform.localPosition = new Vector3(0, 0, -3);
            childs++;

        });

		PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.ammo.ForEach(y => {
			AmmoLostGUI ammoLostGUI = Instantiate(ammoLostGUIPrefab.gameObject, Vector3.zero, Quaternion.identity, thingsLostContainer).GetComponent<AmmoLostGUI>();
			ammoLostGUI.Amount = y.quantity;
			ammoLostGUI.WeaponType = y.weaponType;
            ammoLostGUI.transform.localPosition = new Vector3(0, 0, -3);
			childs++;
        });

		int bonesCount = PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.coins;
		// The coin row is added only for a positive count; zero coins adds no row.
		if (bonesCount > 0)
		{
			BonesGUI bonesGUI = Instantiate(bonesGUIPrefab.gameObject, Vector3.zero, Quaternion.identity, thingsLostContainer).GetComponent<BonesGUI>();
            bonesGUI.transform.localPosition = new Vector3(0, 0, -3);
			bonesGUI.Amount = bonesCount;
			childs++;
		}

		// With nothing lost, the whole group is hidden; otherwise it is shown again.
		if (PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.specialPowers.Count == 0 && PersistentSingleton<DataManager>.Instance.DataProgress.currentLevel.ammo.Count == 0 && bonesCount == 0)
		{
			thingsLostGroup.gameObject.SetActive(false);
		}
		else
		{
			thingsLostGroup.gameObject.SetActive(true);
		}
    }
}
