/*
 * Moves the object back and forth between two transforms, reading their positions every frame.
 * Leap bounces linearly, one leg taking 1/moveSpeed seconds. Sleap eases along a sine, a full
 * cycle taking 2π/moveSpeed seconds; with startT 0 it begins at the midpoint.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    public MoveType moveType;

    public Transform startPosition;
    public Transform endPosition;
    public float moveSpeed;
    [Range(0, 1)]
    public float startT;

    float time;
    float t;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        switch(moveType)
        {
            case MoveType.Leap:
                time += Time.deltaTime * moveSpeed;
                t = Mathf.PingPong(time + startT, 1f);
                transform.position = Vector3.Lerp(startPosition.position, endPosition.position, t);
                break;
            case MoveType.Sleap:
                time += Time.deltaTime * moveSpeed;
                t = Mathf.InverseLerp(-1, 1, Mathf.Sin(time + startT));
                transform.position = Vector3.Lerp(startPosition.position, endPosition.position, t);
                break;
            default:
                break;
        }
    }


    public enum MoveType
    {
        Leap, Sleap,
    }
}
