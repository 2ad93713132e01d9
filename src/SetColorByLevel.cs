/*
 * Tints this object's tk2d sprite with the player's level color on Start and again at the start of
 * each level-up. The event arguments are ignored, and the color is read again from VIPColors. It
 * subscribes only when a sprite exists and unsubscribes under the same check on destroy.
 */
using UnityEngine;

public class SetColorByLevel : MonoBehaviour
{
    private tk2dBaseSprite sprite;

    void Start()
    {
        sprite = this.GetComponent<tk2dBaseSprite>();
        if (sprite != null)
        {
            sprite.color = VIPColors.GetPlayerLevelColor();
            EventManager.LevelUpStart += OnLevelUpStart;
        }
    }

    void OnLevelUpStart(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
    {
        sprite.color = VIPColors.GetPlayerLevelColor();
    }

    void OnDestroy()
    {
        if (sprite != null)
        {
            EventManager.LevelUpStart -= OnLevelUpStart;
        }
    }
}
