/*
 * Gives each caller a new straight move with the inspector's speed, 6 by default.
 */
using UnityEngine;

public class StraightMoveInjector : ProjectileMoveInjector
{
    [SerializeField] private float speed = 6f;

    public override ProjectileMove GetMove() => new StraightMove(speed);
}
