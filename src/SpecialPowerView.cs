/*
 * Collectible special-power pickup. At start it takes its sprite from SpriteManager by type. When
 * a character touches it, it spawns the effect, grants one of that power, plays the sound and
 * deactivates itself.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

public class SpecialPowerView : MonoBehaviour
{
    public GameObject effect;
    public SpecialPowersType type;
    public SpriteRenderer image;
    public AudioClip soundFx;

    public void Start()
    {
        SpecialPowerSprite spriteRef = PersistentSingleton<SpriteManager>.Instance.specialPowersSprites.Find(y => y.type == type);
        if (spriteRef != null)
        {
            image.sprite = spriteRef.sprite;
        }
    }
    public virtual void OnTriggerEnter2D(Collider2D collider)
    {
        // Colliders without CharacterBehavior, such as projectiles or scenery, are ignored.
        if (collider.GetComponent<CharacterBehavior>() == null)
        {
            return;
        }
        Instantiate(effect, transform.position, transform.rotation);
        PersistentSingleton<DataManager>.Instance.AddSpecialPower(type, 1);
        SoundManager.Instance.PlaySound(soundFx, transform.position);
        // Deactivating removes the pickup, so it cannot be collected twice.
        this.gameObject.SetActive(false);
    }
}
