/*
 * Builds the level selector at startup. Persistent levels are sorted by id, and one FrameItemGUI
 * is created per level under the grid. Each is marked locked unless its levelId is among the
 * unlocked ids in progress. A special-level item is inserted after each regular position named by
 * a specialLevels entry's insertAfterId. Pressing any item disables all buttons and scrolling,
 * writes the choice into progress, exports it and loads gameplay.
 */
using System;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class LevelSelectorManager : Singleton<LevelSelectorManager>
{
    public FrameItemGUI frameItemGUI;
    public FrameItemGUI specialFrameItemGUI;
    public UIGrid container;
    public UIScrollView scrollView;

    private List<FrameItemGUI> _buttons = new List<FrameItemGUI>();
    public void Start()
    {
        // Sorts the shared level list in place, so both the display order and the positions
        // counted by i follow id.
        PersistentSingleton<DataManager>.Instance.DataPersistent.levels.Sort((x, y) => x.id.CompareTo(y.id));        
        // i is the zero-based position of the regular level just added. insertAfterId is matched
        // against this position, not against a level id. For example, insertAfterId 2 places a
        // special item right after the third regular level.
        int i = 0;
        PersistentSingleton<DataManager>.Instance.DataPersistent.levels.ForEach(y =>
        {
            FrameItemGUI item = InstantiateFrameItem();
            item.LevelInfo = y;            
            // The lock state is written into the shared LevelInfo object, not a copy held by the
            // item.
            item.LevelInfo.isLocked = !PersistentSingleton<DataManager>.Instance.DataProgress.idsLevelsUnlocked.Contains(item.LevelInfo.levelId);
            item.evtBtnPressed += LevelPressed;
            _buttons.Add(item);
            if (PersistentSingleton<DataManager>.Instance.DataPersistent.specialLevels.Exists(k => k.insertAfterId == i))
            {
                item = InstantiateSpecialFrameItem();
                item.LevelInfo = new LevelInfo();
                // The special item's levelId becomes the matched insertAfterId, which equals i
                // here.
                item.LevelInfo.levelId = PersistentSingleton<DataManager>.Instance.DataPersistent.specialLevels.Find(k => k.insertAfterId == i).insertAfterId;
				// specialLevelId is the list index of the first entry matching i, and unlocking is
				// checked against that index. When several entries share an insertAfterId, Find
				// and FindIndex use only the first.
				item.LevelInfo.specialLevelId = PersistentSingleton<DataManager>.Instance.DataPersistent.specialLevels.FindIndex(k => k.insertAfterId == i);
				item.LevelInfo.isLocked = !PersistentSingleton<DataManager>.Instance.DataProgress.idsSpecialLevelsUnlocked.Contains(item.LevelInfo.specialLevelId);
                item.evtBtnPressed += LevelSpecialPressed;
                _buttons.Add(item);
            }
            i++;
        });
        // Assigned after all items exist but before their own Start runs, because
        // FrameItemGUI.Start copies this into its drag component.
        _buttons.ForEach(y => y.ScrollviewParent = scrollView);
    }

    private void DisableButtons()
    {
        _buttons.ForEach(y =>
        {
            y.DisableButton();
        });
        // Scrolling is turned off too, so the list stays still once a level is chosen.
        this.scrollView.enabled = false;
    }

    private void LevelPressed(LevelInfo obj)
    {
        DisableButtons();
        PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId = obj.levelId;
        PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel = false;
        PersistentSingleton<DataManager>.Instance.ExportProgress();
        Singleton<AllSceneManager>.Instance.GoToGamePlay();
    }

    private void LevelSpecialPressed(LevelInfo obj)
    {
        DisableButtons();
        PersistentSingleton<DataManager>.Instance.DataProgress.currentLevelId = obj.levelId;
        PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel = true;
        // Index into specialLevels, from FindIndex in Start.
        PersistentSingleton<DataManager>.Instance.DataProgress.currentSpecialLevelId = obj.specialLevelId;
        PersistentSingleton<DataManager>.Instance.ExportProgress();
        Singleton<AllSceneManager>.Instance.GoToGamePlay();
    }

    public FrameItemGUI InstantiateFrameItem()
    {
        GameObject item =  NGUITools.AddChild(container.gameObject, frameItemGUI.gameObject);
        return item.GetComponent<FrameItemGUI>();
    }

    public FrameItemGUI InstantiateSpecialFrameItem()
    {
        GameObject item = NGUITools.AddChild(container.gameObject, specialFrameItemGUI.gameObject);
        return item.GetComponent<FrameItemGUI>();
    }
    public void GoBack()
    {
        Singleton<AllSceneManager>.Instance.GoToMainMenu();
    }

}
