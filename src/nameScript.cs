using UnityEngine;
using UnityEngine.UI;

public class nameScript : MonoBehaviour
{
    public static nameScript instance;
    public InputField nameField;

    private string[] names = { "Blaze", "Comet", "Vortex", "Nova", "Shadow", "Rocket", "Titan", "Pixel", "Echo", "Maverick" };

    private void Awake()
    {
        instance = this;
    }

    public string getRandomName(bool isPlayer)
    {
        string name = names[Random.Range(0, names.Length)];
        if (isPlayer)
        {
            nameField.text = name;
        }
        return name;
    }

    // A name field left empty gets a random name.
    public string getPlayerName()
    {
        if (string.IsNullOrEmpty(nameField.text))
        {
            return getRandomName(true);
        }
        return nameField.text;
    }
}
