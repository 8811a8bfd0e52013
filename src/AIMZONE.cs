/*
 * Lists the three aim zones, low, middle and high, as bytes.
 */
using UnityEngine;

public enum AIMZONE : byte
{
    LOW, MID, HIGH
}
