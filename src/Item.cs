using UnityEngine;

/// <summary>
/// Anything a unit can carry. Items are prefabs: units hold copies made with Instantiate.
/// </summary>
public class Item : MonoBehaviour {

    public string game_name;
    public float weight;
}
