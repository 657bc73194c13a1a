/*
 * NGUI button for one level in the level selector. Whoever creates it must set ScrollviewParent
 * and LevelInfo before Start runs. Start fills in the name and caption and looks up the level and
 * dog sprites in SpriteManager. It swaps the button sprite for tutorial levels. Only unlocked
 * levels hide the lock and wire the click, which raises evtBtnPressed with this LevelInfo. Locked
 * levels keep the lock image and have no click handler.
 */
using System;
using MoreMountains.CorgiEngine;
using UnityEngine;
using MoreMountains.Tools;

public class FrameItemGUI : MonoBehaviour {

    public UIDragScrollView btnDragScrollview;
    public UIButton btn;
    public Sprite trainSprite;
    public UI2DSprite levelImage;
    public UI2DSprite dogImage;
    public Transform lockedImage;
    public UILabel levelName;
    public UILabel caption;    
    
    private UIScrollView _scrollviewParent;
    private LevelInfo _levelInfo;
    /// <summary>
    /// LevelSelectorManager subscribes here to learn which level was chosen.
    /// </summary>
    public event Action<LevelInfo> evtBtnPressed;

    public UIScrollView ScrollviewParent
    {
        get
        {
            return _scrollviewParent;
        }

        set
        {
            _scrollviewParent = value;
        }
    }

    public LevelInfo LevelInfo
    {
        get
        {
            return _levelInfo;
        }

        set
        {
            _levelInfo = value;
        }
    }

    public void Start()
    {
        // Lets drags that start on the button scroll the parent list.
        this.btnDragScrollview.scrollView = this.ScrollviewParent;        
        this.levelName.text = this.LevelInfo.name;        

        // Sprites are matched on LevelInfo.id, not levelId; a missing entry leaves the prefab's
        // level image and hides the dog.
        LevelSprites levelSprite = PersistentSingleton<SpriteManager>.Instance.levelSprites.Find(y => y.id == this.LevelInfo.id);
        if (levelSprite != null && levelSprite.levelImageSprite != null)
        {
            this.levelImage.sprite2D = levelSprite.levelImageSprite;
        }

        if (levelSprite != null && levelSprite.dogSprite != null)
        {
            dogImage.gameObject.SetActive(true);
            dogImage.sprite2D = levelSprite.dogSprite;
            dogImage.MakePixelPerfect();
            dogImage.gameObject.SetActive(true);
        }
        else
        {
            dogImage.gameObject.SetActive(false);
        }
        this.caption.text = this.LevelInfo.caption;
        if (this.LevelInfo.isTutorial)
        {
            // Tutorial levels show trainSprite as the button's normal sprite, whatever their lock
            // state.
            btn.normalSprite2D = trainSprite;
        }
        if (!this.LevelInfo.isLocked)
        {
            this.lockedImage.gameObject.SetActive(false);
            // EventDelegate.Set replaces any existing onClick handlers, so BtnPressed is the only
            // one.
            EventDelegate.Set(this.btn.onClick, this.BtnPressed);
        }
        else
        {
            this.lockedImage.gameObject.SetActive(true);
        }
    }
    

    public void DisableButton()
    {
        // Used by the selector after a press, so that no second level can be chosen.
        this.btn.isEnabled = false;
    }

    private void BtnPressed()
    {
        // Skips raising the event when nothing has subscribed.
        if (evtBtnPressed != null)
        {
            evtBtnPressed(LevelInfo);
        }
    }
}
