/*
 * Lists the weapon skill categories as byte values, shield included.
 */
using UnityEngine;

public enum WEAPON_TYPE : byte{
    UNARMED, CLUB, SWORD, POLEARM, FLAIL, SHIELD, BOW, THROWING

}
