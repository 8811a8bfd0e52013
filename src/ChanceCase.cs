/*
 * Serializable pairing of a Unity Object with a float chance value.
 */
using UnityEngine;

[System.Serializable]
public class ChanceCase {
    public Object content;
    public float chance;
}
