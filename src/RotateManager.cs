using UnityEngine;

/// <summary>
/// Spins the object about z at speed degrees a second while enabled.
/// </summary>
public class RotateManager : MonoBehaviour
{
    public float speed = 360f;

    private void Update()
    {
        transform.Rotate(0f, 0f, speed * Time.deltaTime);
    }
}
