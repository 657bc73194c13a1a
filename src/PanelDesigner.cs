/*
 * Builds an in-game editor for the current level's design values and saves the edits to the level
 * designer data. Start takes either the stored design for this level or one seeded from the level
 * generator. It then reflects over that object's public fields and spawns one row per float or int
 * field under the container, with spacer rows for Header attributes. Each row's change event
 * writes the new value back into the working object by field name and sets the changed flag, which
 * Apply checks before saving. Two extra rows edit first- and last-level cumulative health and
 * export on every change.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class PanelDesigner : Panel
{
	/// <summary>
	/// Working object the rows edit; Apply stores it in the level list only when the changed flag
	/// is set.
	/// </summary>
	LevelDesignData data;

    [Header("Prefabs for GUI")]
    public ParameterFloatGUI parameterFloatGUIPrefab;
    public ParameterIntGUI parameterIntGUIPrefab;
    public SpacerGUI spacerGUIPrefab;

    [Header("Containers")]
    public Transform parametersContainer;

    /// <summary>
    /// Set by either ParameterChanged overload; while false, Apply skips saving and export.
    /// </summary>
    public bool _dataHasChanged = false;

	public void ShowPanel()
	{
		Singleton<GUIManager>.Instance.ShowPanel(this);
	}

	public void HidePanel()
	{
		Singleton<GUIManager>.Instance.HidePanel(this);
	}

    public void Reset()
    {
		// Removes the stored entry for the current level by reference and exports the list before
		// returning to gameplay.
		PersistentSingleton<DataManager>.Instance.DataLevelDesigner.levelsDesignData.Remove(PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData);
		PersistentSingleton<DataManager>.Instance.ExportLevelDesigner();
		Hide();
		Singleton<AllSceneManager>.Instance.GoToGamePlay();
	}

    public void Apply()
    {
        if (_dataHasChanged)
        {
			// Any entry with the same levelId is removed before adding, so re-applying replaces
			// the level's entry instead of adding a second one.
			PersistentSingleton<DataManager>.Instance.DataLevelDesigner.levelsDesignData.RemoveAll(y => y.levelId == data.levelId);
			PersistentSingleton<DataManager>.Instance.DataLevelDesigner.levelsDesignData.Add(data);
            PersistentSingleton<DataManager>.Instance.ExportLevelDesigner();
		}
        Singleton<AllSceneManager>.Instance.GoToGamePlay();
    }

    void Start()
    {
		
        // Special levels get no rows at all, so nothing can set the changed flag.
        if (PersistentSingleton<DataManager>.Instance.DataProgress.isSpecialLevel)
        {
            return;
        }

		LevelDesignData levelDesignData = PersistentSingleton<DataManager>.Instance.CurrentLevelDesignData;
		
		if(levelDesignData == null)
		{
			data = new LevelDesignData();
			data.levelId = Singleton<LevelGenerator>.Instance.CurrentLevel.id;
			data.minSpecialPowersPerLevel = Singleton<LevelGenerator>.Instance.CurrentLevel.specialPowersSpawningRange.min;
			data.maxSpecialPowersPerLevel = Singleton<LevelGenerator>.Instance.CurrentLevel.specialPowersSpawningRange.max;
			data.minAmmoPerLevel = Singleton<LevelGenerator>.Instance.CurrentLevel.ammoSpwaningRange.min;
			data.maxAmmoPerLevel = Singleton<LevelGenerator>.Instance.CurrentLevel.ammoSpwaningRange.max;
			data.damageWithBulletsPerRange = Singleton<LevelGenerator>.Instance.CurrentLevel.damageWithBulletsPerRange;
			// Both coin bounds get one value, interpolated by level ratio and truncated; e.g.
			// first 10, last 50, ratio 0.5 gives 30. Mathf.Lerp clamps the ratio to 0..1.
			int coins = (int)Mathf.Lerp(Singleton<LevelGenerator>.Instance.coinsFirstLevel, Singleton<LevelGenerator>.Instance.coinsLastLevel, Singleton<LevelGenerator>.Instance.LevelRatio());
			data.minCoinsPerLevel = coins;
			data.maxCoinsPerLevel = coins;
			data.catsCumulatedHealth = (int)Singleton<LevelGenerator>.Instance.GetTotalDamageAmmo();
		}
		else
		{
			data = new LevelDesignData(levelDesignData);
		}
		

        // GetFields with no flags returns public fields only, and rows appear in the order
        // reflection reports them.
        FieldInfo[] fields = data.GetType().GetFields();

        foreach (var field in fields)
        {
            bool isHideInInspector = false;
            object[] attributes = field.GetCustomAttributes(true);

            // Spacers are made while scanning attributes, before the hidden check, so a Header on
            // a hidden field still adds its spacer.
            for (int i = 0; i < attributes.Length; i++)
            {
                // Exact type match, so types derived from these attributes are not recognized.
                if (attributes[i].GetType() == typeof(HideInInspector))
                {
                    isHideInInspector = true;
                }
                else if (attributes[i].GetType() == typeof(HeaderAttribute))
                {
                    HeaderAttribute header = (HeaderAttribute)attributes[i];
                    SpacerGUI spacerGUI = InstantiateItem(spacerGUIPrefab.gameObject).GetComponent<SpacerGUI>();
                    spacerGUI.text.text = GetNiceName(header.header);
                }
            }

            if (isHideInInspector)
            {
                continue;
            }

            // Only float and int fields get a row; fields of other types are skipped. The row
            // keeps the field's own name so the change handler can find the field again.
            if (field.FieldType == typeof(float))
            {
                ParameterFloatGUI parameterFloat = InstantiateItem(parameterFloatGUIPrefab.gameObject).GetComponent<ParameterFloatGUI>();
                parameterFloat.ParameterName = field.Name;
                parameterFloat.Value = (float)field.GetValue(data);
                parameterFloat.evtValueUpdated += ParameterChanged;
            }

            if (field.FieldType == typeof(int))
            {
                ParameterIntGUI parameterInt = InstantiateItem(parameterIntGUIPrefab.gameObject).GetComponent<ParameterIntGUI>();
                parameterInt.ParameterName = field.Name;
                parameterInt.Value = (int)field.GetValue(data);
                parameterInt.evtValueUpdated += ParameterChanged;
            }

        }
        SpacerGUI spacerGUI1 = InstantiateItem(spacerGUIPrefab.gameObject).GetComponent<SpacerGUI>();
        spacerGUI1.text.text = GetNiceName("Cumulative Health Range (all levels)");

        ParameterIntGUI parameterInt1 = InstantiateItem(parameterIntGUIPrefab.gameObject).GetComponent<ParameterIntGUI>();
        parameterInt1.ParameterName = "Health for first level";
        // A negative stored value means none is set, so the row shows the generator's default
        // instead.
        if (PersistentSingleton<DataManager>.Instance.DataLevelDesigner.firstLevelCumulatedHealth < 0)
        {
            parameterInt1.Value = Singleton<LevelGenerator>.Instance.totalAmmoDamageForFirstLevel;

        }
        else
        {
            parameterInt1.Value = PersistentSingleton<DataManager>.Instance.DataLevelDesigner.firstLevelCumulatedHealth;
        }

        // These two rows bypass the working object and Apply; each change is written and exported
        // straight away.
        parameterInt1.evtValueUpdated += FistLevelCumulativeDamage;

        ParameterIntGUI parameterInt2 = InstantiateItem(parameterIntGUIPrefab.gameObject).GetComponent<ParameterIntGUI>();
        parameterInt2.ParameterName = "Health for last level";
        if (PersistentSingleton<DataManager>.Instance.DataLevelDesigner.lastLevelCumulatedHealth < 0)
        {
            parameterInt2.Value = Singleton<LevelGenerator>.Instance.totalAmmoDamageForLastLevel;

        }
        else
        {
            parameterInt2.Value = PersistentSingleton<DataManager>.Instance.DataLevelDesigner.lastLevelCumulatedHealth;
        }

        parameterInt2.evtValueUpdated += LastLevelCumulativeDamage;

    }

    void FistLevelCumulativeDamage(int value, ParameterFloatGUI parameter)
    {
        PersistentSingleton<DataManager>.Instance.DataLevelDesigner.firstLevelCumulatedHealth = value;
        PersistentSingleton<DataManager>.Instance.ExportLevelDesigner();
    }

    void LastLevelCumulativeDamage(int value, ParameterFloatGUI parameter)
    {
        PersistentSingleton<DataManager>.Instance.DataLevelDesigner.lastLevelCumulatedHealth = value;
        PersistentSingleton<DataManager>.Instance.ExportLevelDesigner();
    }

    GameObject InstantiateItem(GameObject prefab)
    {
        GameObject item = Instantiate(prefab);
        // SetParent keeps world position by default, so local position and scale are reset to put
        // each row at the container's origin at unit scale.
        item.transform.SetParent(parametersContainer);
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localScale = new Vector3(1, 1, 1);

        return item;
    }

    private void ParameterChanged(float value, ParameterFloatGUI parameter)
    {
        _dataHasChanged = true;
        // The name was set from the field itself in Start, so the lookup returns that same public
        // field and the boxed float matches its type.
        data.GetType().GetField(parameter.ParameterName).SetValue(data, value);

    }

    /// <summary>
    /// Int rows use this overload; the value is boxed as int, which matches the int field it came
    /// from.
    /// </summary>
    private void ParameterChanged(int value, ParameterFloatGUI parameter)
    {
        _dataHasChanged = true;
        data.GetType().GetField(parameter.ParameterName).SetValue(data, value);
    }

    /// <summary>
    /// Splits before each uppercase letter except the first character, adds a space after each
    /// piece and uppercases the first character; e.g. "minAmmoPerLevel" becomes "Min Ammo Per Level
    /// " with a trailing space.
    /// </summary>
    public static string GetNiceName(string name)
    {
        string result = string.Empty;
        foreach (string word in System.Text.RegularExpressions.Regex.Split(name, "(?<!^)(?=[A-Z])"))
        {
            result += word + " ";
        }

        return char.ToUpper(result[0]) + result.Substring(1);
    }
}
