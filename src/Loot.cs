using UnityEngine;

/// <summary>
/// An item lying on a map cell; Map makes, lists and deletes it.
/// </summary>
public class Loot : MonoBehaviour {

    public Item item;
    public int x, y;
}
