/*
 * Keeps bullets, effects, items and damage texts for reuse, so they are parked and handed out
 * again instead of being created and destroyed each time. Each Instantiate method takes the oldest
 * parked object of its kind, or builds one from the matching prefab. Each Destroy method parks the
 * object again under a holder object made in Start, so Start must run before any Destroy call.
 * Bullets and items in play are also tracked in active lists, and Update lowers Time.timeScale and
 * the frame rate as those lists grow. Type5 bullets are the one kind never parked.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Each value's integer is the index of its sublist in objectList_bullet, so the order of the
    /// values matters.
    /// </summary>
    public enum BulletType
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Type7,
        Type8,
        Type9,
        Type10,
        Type11,
        Type12,
    }
    
    /// <summary>
    /// None is value 0 and owns sublist 0 of objectList_effect; InstantiateEffect builds it from
    /// effect1Prefab through its default branch.
    /// </summary>
    public enum EffectType
    {
        None,
        Effect1,
        Effect2,
        Effect3,
        Effect4,
        Effect5,
        Effect6,
        Effect7,
        Effect8
    }

    /// <summary>
    /// The integer of each value indexes objectList_item, and DestroyItem reads the item's own
    /// itemType to choose the sublist.
    /// </summary>
    public enum ItemType
    {
        Coins_S,
        Recovary_S,
        ShotPowerUp
    }

    [System.Serializable]
    public class BulletPrefabs
    {
        public Bullet type1Bullet;
        public Bullet type2Bullet;
        public Bullet type3Bullet;
        public Bullet type4Bullet;
        public Bullet type5Bullet;
        public Bullet type6Bullet;
        public Bullet type7Bullet;
        public Bullet type8Bullet;
        public Bullet type9Bullet;
        public Bullet type10Bullet;
        public Bullet type11Bullet;
        public Bullet type12Bullet;
    }

    [System.Serializable]
    public class EffectPrefabs
    {
        public Effect effect1Prefab;
        public Effect effect2Prefab;
        public Effect effect3Prefab;
        public Effect effect4Prefab;
        public Effect effect5Prefab;
        public Effect effect6Prefab;
        public Effect effect7Prefab;
        public Effect effect8Prefab;
    }

    [System.Serializable]
    public class ItemPrefabs
    {
        public Coin coin_S;
        public RecovaryItem recovaryItem_S;
        public PowerUpItem shotPowerUp;
    }

    [System.Serializable]
    public class TextPrefabs
    {
        public DamageText textPrefab;
    }

    public BulletPrefabs bulletPrefabs;
    public EffectPrefabs effectPrefabs;
    public ItemPrefabs itemPrefabs;
    public TextPrefabs textPrefabs;

    /// <summary>
    /// One parked list per type, indexed by the cast enum value. Start makes 25 bullet, 9 effect
    /// and 5 item sublists, which covers every value of each enum.
    /// </summary>
    [HideInInspector] public List<List<Bullet>> objectList_bullet = new List<List<Bullet>>();
    [HideInInspector] public List<List<Effect>> objectList_effect = new List<List<Effect>>();
    [HideInInspector] public List<List<Item>> objectList_item = new List<List<Item>>();
    [HideInInspector] public List<DamageText> objectList_text = new List<DamageText>();
    
    /// <summary>
    /// These hold only objects that were handed out and not yet returned; Update reads their counts
    /// to choose the slowdown.
    /// </summary>
    [HideInInspector] public List<Bullet> activeBulletsList = new List<Bullet>();
    [HideInInspector] public List<Item> activeItemList = new List<Item>();

    private Rect rect = new Rect(-0.07f, -0.05f, 1.07f, 1.05f);

    private GameObject objectPool_bullet;
    private GameObject objectPool_effect;
    private GameObject objectPool_item;
    private GameObject objectPool_text;

    GameManager gameManager;
    private Camera mainCamera;

    private void Start()
    {
        // Parked objects are parented to these holders, and the Destroy methods need them, so they
        // are created before the warm-up loop below.
        objectPool_bullet = new GameObject("Object Pool_Bullet");
        objectPool_bullet.transform.SetParent(this.transform);

        objectPool_effect = new GameObject("Object Pool_Effect");
        objectPool_effect.transform.SetParent(this.transform);

        objectPool_item = new GameObject("Object Pool_Item");
        objectPool_item.transform.SetParent(this.transform);

        objectPool_text = new GameObject("Object Pool_Text");
        objectPool_text.transform.SetParent(this.transform);

        for (int i = 0; i < 25; i++)
        {
            objectList_bullet.Add(new List<Bullet>());
        }
        for (int i = 0; i < 9; i++)
        {
            objectList_effect.Add(new List<Effect>());
        }
        for (int i = 0; i < 5; i++)
        {
            objectList_item.Add(new List<Item>());
        }

        // Warm-up creates and parks 200 bullets each of Type1 and Type2, so the first 200 requests
        // for each type need no new instance. DestroyBullet's Remove finds nothing here, because
        // these bullets were never added to activeBulletsList.
        for (int i = 0; i < 200; i++)
        {
            Bullet bulletIns = Instantiate(bulletPrefabs.type1Bullet);
            bulletIns.bulletType = BulletType.Type1;
            DestroyBullet(bulletIns, BulletType.Type1);

            Bullet bulletIns2 = Instantiate(bulletPrefabs.type2Bullet);
            bulletIns2.bulletType = BulletType.Type2;
            DestroyBullet(bulletIns2, BulletType.Type2);
        }

        gameManager = GameManager.FindGameManager();
        mainCamera = Camera.main;
    }
    private void Update()
    {
        // The tiers are tested from the highest down, and either list alone can trigger one. Lerp
        // with t = 10 * deltaTime moves part of the way each frame. At a deltaTime of 1/60, t is
        // about 0.17, so a timeScale of 1 heading for 0.55 becomes about 0.925 after one frame.
        // Mathf.Lerp clamps t to 1, so at a deltaTime of 0.1 or more the value jumps straight to
        // the target.
        if (gameManager.state == GameManager.State.Playing)
        {
            if (activeBulletsList.Count > 1000 || activeItemList.Count > 1000)
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.4f, 10 * Time.deltaTime);
                Application.targetFrameRate = 30;
            }
            else if (activeBulletsList.Count > 400 || activeItemList.Count > 400)
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.55f, 10 * Time.deltaTime);
                Application.targetFrameRate = 30;
            }
            else if (activeBulletsList.Count > 200 || activeItemList.Count > 200)
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.8f, 10 * Time.deltaTime);
                Application.targetFrameRate = 60;
            }
            else
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 10 * Time.deltaTime);
                Application.targetFrameRate = 60;
            }
        }
    }
    public Bullet InstantiateBullet(BulletType bulletType)
    {
        Bullet bulletPref;
        // Any value that has no case of its own falls through to the Type1 prefab.
        switch (bulletType)
        {
            case BulletType.Type1:
            default:
                bulletPref = bulletPrefabs.type1Bullet;
                break;

            case BulletType.Type2:
                bulletPref = bulletPrefabs.type2Bullet;
                break;

            case BulletType.Type3:
                bulletPref = bulletPrefabs.type3Bullet;
                break;

            case BulletType.Type4:
                bulletPref = bulletPrefabs.type4Bullet;
                break;

            case BulletType.Type5:
                bulletPref = bulletPrefabs.type5Bullet;
                break;

            case BulletType.Type6:
                bulletPref = bulletPrefabs.type6Bullet;
                break;

            case BulletType.Type7:
                bulletPref = bulletPrefabs.type7Bullet;
                break;

            case BulletType.Type8:
                bulletPref = bulletPrefabs.type8Bullet;
                break;

            case BulletType.Type9:
                bulletPref = bulletPrefabs.type9Bullet;
                break;

            case BulletType.Type10:
                bulletPref = bulletPrefabs.type10Bullet;
                break;

            case BulletType.Type11:
                bulletPref = bulletPrefabs.type11Bullet;
                break;

            case BulletType.Type12:
                bulletPref = bulletPrefabs.type12Bullet;
                break;
        }

        Bullet bullet;

        // Type5 always gets a fresh instance, which matches DestroyBullet destroying Type5 rather
        // than parking it. The pool is first in, first out: the oldest bullet at index 0 is taken,
        // and returned bullets go to the end.
        if (objectList_bullet[(int)bulletType].Count > 0 && bulletType != BulletType.Type5)
        {
            bullet = objectList_bullet[(int)bulletType][0];
            objectList_bullet[(int)bulletType].RemoveAt(0);
            // A reused bullet gets its physics and component switched back on. It still sits at
            // (20000, 20000) under the pool holder, so the caller has to place it.
            bullet.GetRigidbody().simulated = true;
            bullet.enabled = true;
        }
        else
        {
            // The new instance is stamped with its type, so that bullet.bulletType can later be
            // passed back to DestroyBullet.
            bullet = Instantiate(bulletPref);
            bullet.bulletType = bulletType;
        }

        activeBulletsList.Add(bullet);
        return bullet;
    }
    /// <summary>
    /// The bulletType argument, not bullet.bulletType, picks the sublist, so the caller must pass
    /// the bullet's own type.
    /// </summary>
    public void DestroyBullet(Bullet bullet, BulletType bulletType)
    {
        activeBulletsList.Remove(bullet);

        if (bulletType == BulletType.Type5)
        {
            Destroy(bullet.gameObject);
        }
        else
        {
            objectList_bullet[(int)bulletType].Add(bullet);
            bullet.gameObject.transform.SetParent(objectPool_bullet.transform);
            bullet.GetRigidbody().simulated = false;
            // Parking moves the bullet far away and stops its physics and its component, while its
            // GameObject stays active.
            bullet.transform.position = new Vector3(20000, 20000);
            bullet.enabled = false;
        }
    }

    public void DestroyAllBullets(string targetTag, bool dropCoins)
    {
        // ToArray takes a snapshot, so the loop stays valid while destroying bullets changes
        // activeBulletsList.
        foreach (var item in activeBulletsList.ToArray())
        {
            if (item.TargetTag == targetTag)
            {
                // With dropCoins, each matching bullet leaves a small coin at its position;
                // otherwise it plays its own effect before it is removed.
                if (dropCoins)
                {
                    // The cast holds because the Coins_S sublist only receives items whose
                    // itemType is Coins_S, and new ones are built from the Coin prefab.
                    Coin coinIns = (Coin)InstantiateItem(ItemType.Coins_S);
                    coinIns.transform.position = item.transform.position;
                    item.DestroyBullet();
                }
                else
                {
                    item.InstantiateEffect();
                    item.DestroyBullet();
                }
            }
        }
    }

    public Effect InstantiateEffect(EffectType effectType)
    {
        Effect effectPref;
        switch (effectType)
        {
            case EffectType.Effect1:
            default:
                effectPref = effectPrefabs.effect1Prefab;
                break;

            case EffectType.Effect2:
                effectPref = effectPrefabs.effect2Prefab;
                break;

            case EffectType.Effect3:
                effectPref = effectPrefabs.effect3Prefab;
                break;

            case EffectType.Effect4:
                effectPref = effectPrefabs.effect4Prefab;
                break;

            case EffectType.Effect5:
                effectPref = effectPrefabs.effect5Prefab;
                break;

            case EffectType.Effect6:
                effectPref = effectPrefabs.effect6Prefab;
                break;

            case EffectType.Effect7:
                effectPref = effectPrefabs.effect7Prefab;
                break;

            case EffectType.Effect8:
                effectPref = effectPrefabs.effect8Prefab;
                break;
        }

        Effect effect;

        // Effects are not kept in an active list. A parked effect is deactivated, so
        // SetActive(true) is all it needs to come back.
        if (objectList_effect[(int)effectType].Count > 0)
        {
            effect = objectList_effect[(int)effectType][0];
            objectList_effect[(int)effectType].RemoveAt(0);
            effect.gameObject.SetActive(true);
        }
        else
        {
            effect = Instantiate(effectPref);
            effect.effectType = effectType;
        }
        return effect;
    }
    /// <summary>
    /// The caller's effectType picks the sublist, and the effect keeps its position until it is
    /// handed out again.
    /// </summary>
    public void DestroyEffect(Effect effect, EffectType effectType)
    {
        objectList_effect[(int)effectType].Add(effect);
        effect.transform.SetParent(objectPool_effect.transform);
        effect.gameObject.SetActive(false);
    }

    public Item InstantiateItem(ItemType itemType)
    {
        Item itemPref;
        switch (itemType)
        {
            case ItemType.Coins_S:
            default:
                itemPref = itemPrefabs.coin_S;
                break;

            case ItemType.Recovary_S:
                itemPref = itemPrefabs.recovaryItem_S;
                break;

            case ItemType.ShotPowerUp:
                itemPref = itemPrefabs.shotPowerUp;
                break;
        }

        Item item;

        // Items are reused oldest first, like bullets, but they are switched off with SetActive
        // instead of being moved away.
        if (objectList_item[(int)itemType].Count > 0)
        {
            item = objectList_item[(int)itemType][0];
            objectList_item[(int)itemType].RemoveAt(0);
            item.gameObject.SetActive(true);
        }
        else
        {
            item = Instantiate(itemPref);
            item.itemType = itemType;
        }
        activeItemList.Add(item);

        return item;
    }
    public void DestroyItem(Item item)
    {
        // The sublist comes from the item's own itemType, which was set when the item was first
        // created.
        objectList_item[(int)item.itemType].Add(item);
        item.transform.SetParent(objectPool_item.transform);
        item.gameObject.SetActive(false);

        activeItemList.Remove(item);
    }

    /// <summary>
    /// Sets the flag on every item currently in play; parked items are left untouched.
    /// </summary>
    public void CollectAllItems()
    {
        foreach (var item in activeItemList)
        {
            item.collected = true;
        }
    }

    /// <summary>
    /// All damage texts share a single list with no type key.
    /// </summary>
    public DamageText InstantiateText()
    {
        DamageText text;
        DamageText textPref = textPrefabs.textPrefab;
        
        if (objectList_text.Count > 0)
        {
            text = objectList_text[0];
            objectList_text.RemoveAt(0);
            text.gameObject.SetActive(true);
        }
        else
        {
            text = Instantiate(textPref);
        }

        // The component is enabled on both paths, whether the text is reused or newly built.
        text.enabled = true;
        return text;
    }
    public void DestroyText(DamageText text)
    {
        objectList_text.Add(text);
        text.transform.SetParent(objectPool_text.transform);
        text.gameObject.SetActive(false);
    }
}
