/*
 * Renames anything entering this trigger to the parent Player's playerID, which GivePoint later
 * parses.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    Player player;

    void Awake()
    {
        player = GetComponentInParent<Player>();
    }

    private void OnTriggerEnter(Collider other)
    {
        other.gameObject.name = player.playerID.ToString();
    }
}
