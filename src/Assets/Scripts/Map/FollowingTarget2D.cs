/*
 * Moves the object smoothly toward destination every frame; destination starts at its own
 * position, so the object stays put until it is set.
 */
using UnityEngine;

public class FollowingTarget2D : MonoBehaviour
{
    public float dampTime = 0.15f;
    public Vector3 destination = new Vector3(0, 0, 0);
    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        destination = transform.position;
    }

    void Update()
    {
        transform.localPosition = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
    }
}
