/*
 * Heals the player by value, scaled down as difficulty rises, plays a sound, adds 10 score and
 * returns the item to the pool.
 */
using UnityEngine;

public class RecovaryItem : Item
{
    public float value;
    public AudioClip collectSound;

    public override void GetItem()
    {
        // The factor 1.4 - 0.1 * Difficulty is clamped to 0.5–1: up to difficulty 4 the full value
        // heals, difficulty 6 gives 0.8, and 9 or above gives half.
        gameManager.player.GetAircraft().Recovary(value * Mathf.Clamp(1.4f - 0.1f * gameManager.stageGenerator.Difficulty, 0.5f, 1f));

        gameManager.audioManager.PlaySE(collectSound, AudioManager.SEType.Coin, 0.33f);
        gameManager.scoreManager.AddScore(10);
        DestroyItem();
    }

    public override void DestroyItem()
    {
        gameManager.objectPool.DestroyItem(this);
    }
}
