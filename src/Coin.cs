/*
 * Coin pickup that adds its value to the coin count, plays a sound, and adds 10 score. It fills
 * the hyper gauge, also banks the coin to the save data outside the tutorial, and returns the coin
 * to the pool.
 */
using UnityEngine;

public class Coin : Item
{
    public int value;
    public AudioClip collectSound;

    public override void GetItem()
    {
        gameManager.scoreManager.AddCoin(value);
        gameManager.audioManager.PlaySE(collectSound, AudioManager.SEType.Coin, 0.33f);
        gameManager.scoreManager.AddScore(10);
        // The gauge fills only while it is below 87.5% of max, and one gain can carry it past that
        // mark. The gain is value * 0.5 * (1.4 - 0.125 * Difficulty), with that factor clamped to
        // 0.333–1; for value 2 at difficulty 4 the gain is 0.9.
        if (gameManager.player.HyperGauge < gameManager.player.subWeapons.maxHyperGauge * 0.875f) gameManager.player.HyperGauge += value * 0.5f * Mathf.Clamp(1.4f - 0.125f * gameManager.stageGenerator.Difficulty, 0.333f, 1f);
        if (!GameManager.isTutorial) SaveDataManager.saveData.coin += value;
        DestroyItem();
    }

    public override void DestroyItem()
    {
        gameManager.objectPool.DestroyItem(this);
    }
}
