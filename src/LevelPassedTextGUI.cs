/*
 * Picks the level-passed message once at Start, in priority order: the special text, the tutorial
 * texts for level ids 0 and 1, then the dog text with the dog's name filled in, and otherwise the
 * default text. The nested TextForLevels and LevelIdentification types are serializable data
 * holders that Start does not read.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class LevelPassedTextGUI : MonoBehaviour
{
    public Text text;

    public string replaceString;

    [TextArea]
    public string defaultText;
    
    [TextArea]
    public string dogText;

    [TextArea]
    public string tutorial0Text;

    [TextArea]
    public string tutorial1Text;

    [TextArea]
    public string specialText;

    private void Start()
    {
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel)
        {
            text.text = specialText;
            return;
        }
        
        // Reads the id from LevelGenerator's CurrentLevel, while the hiding scripts check
        // DataProgress.currentLevelId.
        if (Singleton<LevelGenerator>.Instance.CurrentLevel.id == 0)
        {
            text.text = tutorial0Text;
            return;
        }
        
        if (Singleton<LevelGenerator>.Instance.CurrentLevel.id == 1)
        {
            text.text = tutorial1Text;
            return;
        }
        
        // A level with a dog type but no matching sprite entry falls through to defaultText.
        if (Singleton<LevelGenerator>.Instance.CurrentLevel.dogType != DogType.None)
        {
            DogSprite dogSprite =
                PersistentSingleton<SpriteManager>.Instance.dogSprites.Find(y =>
                    y.dogType == Singleton<LevelGenerator>.Instance.CurrentLevel.dogType);
            if (dogSprite != null)
            {
                text.text = dogText;
                // Every occurrence of replaceString in dogText becomes the sprite's name, e.g.
                // "Saved {dog}!" with replaceString "{dog}".
                text.text = text.text.Replace(replaceString, dogSprite.name);
                return;
            }
        }

        text.text = defaultText;

    }
    
    /// <summary>
    /// Pairs one text with the list of levels it applies to.
    /// </summary>
    [System.Serializable]
    public class TextForLevels
    {
        public string text;

        
        public List<LevelIdentification> levels;
    }

    [System.Serializable]
    public class LevelIdentification
    {
        public int id;
        /// <summary>
        /// Stored as an int rather than a bool.
        /// </summary>
        public int isSpecial;
        
    }

}
