/*
 * Component storing an armor material's display name and its three defense values.
 */
using UnityEngine;

public class ArmorMaterial : MonoBehaviour {

    public string game_name;

    public int bluntDef, edgeDef, pointDef;
}
