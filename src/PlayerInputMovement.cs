using System;
using UnityEngine;

/// <summary>
/// The player's own steering of the king; raised on every frame the player moves it.
/// </summary>
public class PlayerInputMovement : MonoBehaviour
{
    public static Action OnPlayerMoveInput;
}
