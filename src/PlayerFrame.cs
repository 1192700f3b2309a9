using UnityEngine;

/// <summary>
/// Root of a player prefab; body is the ship that becomes GameManager.player.
/// </summary>
public class PlayerFrame : MonoBehaviour
{
    public PlayerController body;
}
