/*
 * Weapon card in the weapon picker: its setters write straight to the card's UI elements, and its
 * buttons pass the stored Weapon to callbacks set by the picker.
 */
using System;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

public class WeaponGUI : MonoBehaviour
{
	public Image sprite;
	public Button button;
	public Text weaponName;
	public Text bullets;
	public Image selected;
	public Image buyMore;
	public Action<Weapon> actionWeaponSelected;
	public Action<Weapon> actionBuyMore;
	
	[SerializeField]
	private Weapon _weapon;

	public int Bullets
	{
		set
		{
			// Any negative count, such as -1 for unlimited ammo, shows the infinity sign.
			if(value < 0) 
			{ 
				bullets.text = "∞";
			}
			else
			{
				bullets.text = value.ToString();
			}
		}
	}
	
	public string WeaponName
	{
		set
		{
			weaponName.text = value;
		}
	}	
	
	public Weapon Weapon
	{
		get
		{
			return _weapon;
		}
		set
		{
			_weapon = value;
		}
	}

	public bool IsSelected
	{
		set
		{
			selected.gameObject.SetActive(value);
		}
	}
	
	public bool ShowBuyMore
	{
		set
		{
			buyMore.gameObject.SetActive(value);
		}
	}

	public void ButtonClicked()
	{
		// Clicks are ignored when no callback has been assigned.
		if (actionWeaponSelected != null)
		{
			actionWeaponSelected(_weapon);
		}
	}
	
	public void ButtonBuyMore()
	{
		if (actionBuyMore != null)
		{
			actionBuyMore(_weapon);
		}
	}
}
