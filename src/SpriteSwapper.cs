/*
 * Sets this object's sprite once in Start from the current combat difficulty.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class SpriteSwapper : MonoBehaviour
{
    [FormerlySerializedAs("BossSprite")] [SerializeField] private Sprite bossSprite;
    [FormerlySerializedAs("CommonSprite")] [SerializeField] private Sprite commonSprite;
    [FormerlySerializedAs("EliteSprite")] [SerializeField] private Sprite eliteSprite;

    private SpriteRenderer renderer;

    private void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
        switch (CombatManager.GetInstance().Difficulty)
        {
            // Normal1 and Normal3 share the common sprite; any difficulty not listed leaves the
            // sprite unchanged.
            case CombatDifficulties.Normal1:
            case CombatDifficulties.Normal3:
                renderer.sprite = commonSprite;
                break;

            case CombatDifficulties.Elite:
                renderer.sprite = eliteSprite;
                break;

            case CombatDifficulties.Boss:
                renderer.sprite = bossSprite;
                break;
        }
    }
}
