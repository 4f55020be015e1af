/*
 * Destroys anything entering its trigger, first crediting a point to the player whose ID a
 * Destroyer wrote into the object's name.
 */
using UnityEngine;

public class GivePoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (int.TryParse(other.gameObject.name, out int id))
        {
            GameManager.instance.GivePointToPlayer(id);
        }

        Destroy(other.gameObject);
    }
}
