/*
 * A pickup that draws a random power-up from its list each time it is enabled and shows that
 * power-up's icon. On collection it raises the matching player status counter, shows a "POWER UP"
 * text at the item, calls SetShotStatus and returns to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpItem : Item
{
    public PowerUp[] powerUps;
    PowerUp powerUp;

    public SpriteRenderer icon;
    public AudioClip collectSound;

    protected override void OnEnable()
    {
        // The base call runs first so the state reset and Fall restart happen before the power-up
        // is chosen.
        base.OnEnable();
        SetPowerUp();
    }

    public void SetPowerUp()
    {
        List<PowerUp> powerUpList = new List<PowerUp>();
        powerUpList.AddRange(powerUps);
        // The integer Random.Range excludes its upper bound, so every entry is equally likely;
        // powerUps needs at least one entry.
        powerUp = powerUpList[Random.Range(0, powerUpList.Count)];
        icon.sprite = powerUp.icon;
    }

    public override void GetItem()
    {
        gameManager.audioManager.PlaySE(collectSound, AudioManager.SEType.Coin, 0.45f);
        switch (powerUp.type)
        {
            case PowerUpType.Shot:
                gameManager.player.playerStatus.shotLevel++;
                break;
            case PowerUpType.HomingMissile:
                gameManager.player.playerStatus.homingMissile++;
                break;
            case PowerUpType.HomingLaser:
                gameManager.player.playerStatus.homingLaser++;
                break;
            case PowerUpType.Shotgun:
                gameManager.player.playerStatus.shotgun++;
                break;
            case PowerUpType.ShockWave:
                gameManager.player.playerStatus.shockWave++;
                break;
        }
        DamageText damageText = gameManager.objectPool.InstantiateText();
        damageText.transform.position = transform.position;
        damageText.text.text = "POWER UP";

        gameManager.player.SetShotStatus(false);
        DestroyItem();
    }

    public override void DestroyItem()
    {
        gameManager.objectPool.DestroyItem(this);
    }
}
