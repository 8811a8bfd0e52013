using UnityEngine;

/// <summary>
/// A weapon, or a shield when skill is SHIELD. An aspect the weapon lacks has the bonus -1.
/// </summary>
public class Weapon : Item {

    public string game_name_genitive;
    public WEAPON_TYPE skill;
    public bool TwoHanded;
    public int Blunt, Edge, Point;
    public int AttackBonus, DefenseBonus;

    public int getWeaponAspectBonus(ASPECT aspect)
    {
        switch (aspect)
        {
            case ASPECT.BLUNT:
                return Blunt;
            case ASPECT.EDGE:
                return Edge;
            case ASPECT.POINT:
                return Point;
        }
        return getWeaponAspectBonus(getBestAspect());
    }

    public ASPECT getBestAspect()
    {
        // Any bonus beats the -1 of a missing aspect; on a tie the earlier aspect stays.
        ASPECT best = ASPECT.BLUNT;
        if (Edge > getWeaponAspectBonus(best))
            best = ASPECT.EDGE;
        if (Point > getWeaponAspectBonus(best))
            best = ASPECT.POINT;
        return best;
    }
}
