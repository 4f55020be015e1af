using UnityEngine;

public class GivePoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        int id = -1;
        // Names that are not integers, meaning objects never tagged by Destroyer, award nothing,
        // but the object is destroyed regardless.
        bool parsed = int.TryParse(other.gameObject.name, out id);
        if (parsed)
        {
            GameManager.instance.GivePointToPlayer(id);
        }

        Destroy(other.gameObject);
    }
}
