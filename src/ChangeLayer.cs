/*
 * Moves colliders on layer 12 that enter this trigger onto layer 14 for the user's player or 13
 * for an opponent. This happens only if their XZ bounding footprint is under twice the parent
 * Player's circle area; for example, area 10 admits footprints below 20. On exit it puts them back
 * on 12.
 */
using UnityEngine;

public class ChangeLayer : MonoBehaviour
{
    Player player;

    void Awake()
    {
        player = GetComponentInParent<Player>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != 12) return;

        float collisionArea = other.bounds.size.x * other.bounds.size.z;
        if (collisionArea >= player.GetAreaOfCircle() * 2) return;

        if (player.isMyPlayer)
        {
            other.gameObject.layer = 14;
        }
        else
        {
            other.gameObject.layer = 13;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer != 13 && other.gameObject.layer != 14) return;

        other.gameObject.layer = 12;
    }
}
