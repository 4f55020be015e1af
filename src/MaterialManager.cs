/*
 * Singleton set in Awake; getRandomMaterial returns a uniformly random entry of materialList and
 * needs the list to be non-empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    public List<Material> materialList;
    public static MaterialManager instance;

    private void Awake()
    {
        instance = this;
    }

    public Material getRandomMaterial()
    {
        return materialList[Random.Range(0, materialList.Count)];
    }
}
