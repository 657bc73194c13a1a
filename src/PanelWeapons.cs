/*
 * Weapon picker that is opened by GamePlayInputManager's change-weapon event with the
 * CharacterShoot to act on. It shows one card for every ammo entry in the saved progress, plus a
 * trailing "more" button. Picking an owned or disabled card updates DataManager and the character,
 * then hides the panel. Buy-more icons and the "more" button open the shop panel. The stored
 * CharacterShoot is shared between ShowPanel, the rebuild and the selection callback.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;
using Weapon = MoreMountains.CorgiEngine.Weapon;

public class PanelWeapons : Panel
{
	public Transform weaponsContainer;
	public WeaponGUI weaponGUIPrefab;
	public Button moreButton;
	public WeaponGUI weaponDisabledGUIPrefab;
	public Panel shopPanel;

	protected CharacterShoot _characterShoot;
	
	
	void Start()
	{
		// Subscribes in Start and unsubscribes in OnDestroy, so the panel still hears
		// change-weapon requests while it is disabled.
		GamePlayInputManager.Instance.evtChangeWeapon += ShowPanel;
	}

	void OnDestroy()
	{
		if(!GamePlayInputManager.IsNull)
		{
			GamePlayInputManager.Instance.evtChangeWeapon -= ShowPanel;
		}
	}

	public override void Activate()
	{
		base.Activate();
		// Rebuilds with the last CharacterShoot that ShowPanel stored.
		PopulateWeaponPanel(_characterShoot);
	}

	public override void Show()
	{
		base.Show();
		PopulateWeaponPanel(_characterShoot);
	}

	public void ShowPanel(CharacterShoot charaterShot)
	{
		// Stored before showing, because Show rebuilds the cards from this field.
		_characterShoot = charaterShot;
		GUIManager.Instance.ShowPanel(this);
	}
	
	public void HidePanel()
	{
		GUIManager.Instance.HidePanel(this);
	}
	
	private void PopulateWeaponPanel(CharacterShoot characterShoot)
	{
		List<GameObject> children = new List<GameObject>();
		// The children are copied into a list first, so the transform being iterated is not
		// changed while they are destroyed.
		foreach (Transform child in weaponsContainer) children.Add(child.gameObject);
		children.ForEach(child => Destroy(child));
		// One card per ammo entry, in list order. Weapons not in weaponsOwned use the disabled
		// prefab.
		DataManager.Instance.DataProgress.ammo.ForEach(y =>
		{
			InstantiateItemInWeaponPanel(y.weaponType, !DataManager.Instance.DataProgress.weaponsOwned.Contains(y.weaponType));
			
		});
		// The "more" button is added after the weapon cards, so it ends up last in the container.
		Button more = Instantiate(moreButton.gameObject, weaponsContainer.position, weaponsContainer.rotation).GetComponent<Button>();
		more.transform.SetParent(weaponsContainer);
		more.transform.localScale = new Vector3(1f, 1f, 1f);
		more.onClick.AddListener(ShowBuyPanel);
		_characterShoot = characterShoot;
	}

	private void ShowBuyPanel()
	{
		GUIManager.Instance.ShowPanel(shopPanel);
	}

	private void InstantiateItemInWeaponPanel(Weapon.Type y, bool isNotOwned = false)
	{
		WeaponSprites weaponSprite = SpriteManager.Instance.weaponsSprites.Find(k => k.type == y);
		if (weaponSprite != null)
		{
			// When the golden shotgun has been awarded, the shotgun card takes its sprite, weapon
			// and name from the golden entry.
			if (weaponSprite.type == Weapon.Type.Shotgun && DataManager.Instance.DataProgress.isGoldenShotgunAwarded)
			{
				weaponSprite = SpriteManager.Instance.goldenShotgun;
			}
			GameObject go = Instantiate(isNotOwned? weaponDisabledGUIPrefab.gameObject : weaponGUIPrefab.gameObject, weaponsContainer.position, weaponsContainer.rotation);
			go.transform.SetParent(weaponsContainer);
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			WeaponGUI item = go.GetComponent<WeaponGUI>();
			item.sprite.sprite = weaponSprite.sprite;
			item.Weapon = weaponSprite.weapon;
			item.actionWeaponSelected = WeaponSelected;
			item.actionBuyMore = WeaponBuyMore;
			// The card shows the quantity of the first ammo entry of this type. If there is no
			// entry, the bullet text and buy-more icon are left as the prefab has them.
			DataManager.Ammo weaponInServer = DataManager.Instance.DataProgress.ammo.Find(k => k.weaponType == y);
			if (weaponInServer != null)
			{
				//Quantity == -1 Unlimited Ammo
				item.Bullets = weaponInServer.quantity;
				//Disalbe buymore icon if is unlimited bullets or is another not owned weapon
				if (!isNotOwned)
				{
					// The icon is shown only for an integer quantity of exactly 0. For example, 0
					// gives true, while -1 (unlimited) and 5 both give false.
					item.ShowBuyMore = weaponInServer.quantity < 1 && weaponInServer.quantity > -1;
				}
			}

			item.WeaponName = weaponSprite.name;
			// Highlights the card whose type is the saved current weapon.
			item.IsSelected = y == DataManager.Instance.DataProgress.currentWeapon;
		}
	}
	
	private void WeaponSelected(Weapon weapon)
	{
		// Selection does nothing until ShowPanel has supplied a CharacterShoot.
		if (_characterShoot != null)
		{
			// The saved choice is updated before the character switches weapons, and the panel
			// then closes.
			DataManager.Instance.ChangeWeapon(weapon.type);
			_characterShoot.ChangeWeapon(weapon);
			HidePanel();
		}
	}
	
	private void WeaponBuyMore(Weapon weapon)
	{
		GUIManager.Instance.ShowPanel(shopPanel);
	}
}
