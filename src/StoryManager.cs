/*
 * Runs a story slideshow made of pages, each a list of slides with a game object, an optional
 * caption and an optional sound. Start hides every slide and shows the first one. Each Continue
 * call moves to the next slide, or hides the current page and moves to the next page that has
 * slides. After the last slide, or when there are no pages, Skip marks the story seen, exports
 * progress and opens the level selector.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;


public class StoryManager : MonoBehaviour {

    [Serializable]
    public struct Page
    {
        public List<Slide> slides;
    }
    [Serializable]
    public struct Slide
    {
        public GameObject go;
        public string caption;
        public AudioClip sound;
    }
    public List<Page> pages;

    /// <summary>
    /// Current position; the properties below index with these without bounds checks.
    /// </summary>
    private int _indexPage;
    private int _indexSlide;

    public Text text;

    public Page CurrentPage
    {
        get
        {
            return pages[_indexPage];
        }
    }

    public Slide CurrentSlide
    {
        get
        {
            return CurrentPage.slides[_indexSlide];
        }
    }

    public bool HasNextSlide
    {
        get
        {
            // True while _indexSlide is a valid index after being incremented. With 3 slides,
            // indices 0 to 2 give true and 3 gives false.
            return CurrentPage.slides.Count > _indexSlide;
        }
    }

    public bool HasNextPage
    {
        get
        {
            // True while _indexPage still points at an existing page.
            return pages.Count > _indexPage;
        }
    }

    public void Start()
    {
        if (pages.Count > 0)
        {
            pages.ForEach(y =>
            {
                y.slides.ForEach(s =>
                {
                    s.go.SetActive(false);
                });
            });
            _indexPage = 0;
            // Starting at -1 means the Continue below increments to slide 0.
            _indexSlide = -1;
            Continue();
        }
        else
        {
            Skip();
        }
    }

    private void HideCurrentPage()
    {
        CurrentPage.slides.ForEach(y => y.go.SetActive(false));
    }

    private void ShowCurrenSlide()
    {
        CurrentSlide.go.SetActive(true);
        // An empty caption hides the caption box (the text's parent) instead of showing blank
        // text.
        if (CurrentSlide.caption != null && CurrentSlide.caption != string.Empty)
        {
            text.transform.parent.gameObject.SetActive(true);
            text.text = CurrentSlide.caption;
        }
        else
        {
            text.transform.parent.gameObject.SetActive(false);
        }

        if (CurrentSlide.sound != null)
        {
            SoundManager.Instance.PlaySound(CurrentSlide.sound, transform.position);
        }
    }

    private void HideCurrentSlide()
    {
        CurrentSlide.go.SetActive(false);
    }

    public void Skip()
    {
        PersistentSingleton<DataManager>.Instance.DataProgress.storyModeSeen = true;
        PersistentSingleton<DataManager>.Instance.ExportProgress();
        Singleton<AllSceneManager>.Instance.GoToLevelSelector();
    }

    public void Continue()
    {
        _indexSlide++;
        if (HasNextSlide)
        {
            ShowCurrenSlide();
        }
        else
        {
            HideCurrentPage();
            _indexPage++;
            // Pages with no slides are hidden and skipped. With pages of 0 and 2 slides after the
            // current one, the empty page is passed and the next page's slide 0 is shown.
            while (HasNextPage)
            {
                _indexSlide = 0;
                if (HasNextSlide)
                {
                    ShowCurrenSlide();
                    return;
                }
                HideCurrentPage();
                _indexPage++;
            }
            // Reached when no later page has a slide, which ends the story.
            Skip();
        }
        
    }
}
