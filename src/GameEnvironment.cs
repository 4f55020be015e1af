/*
 * Holds inspector references to a scene's ground, car, prop and building objects.
 */
using UnityEngine;

public class GameEnvironment : MonoBehaviour
{
    public GameObject zemin;
    public GameObject cars;
    public GameObject probs;
    public GameObject buildings;
}
