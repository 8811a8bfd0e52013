/*
 * Armor piece whose material gives flat defence per weapon aspect. covers decides whether the
 * piece applies to a struck location, and bonusAgainstAspect gives the amount subtracted from
 * damage.
 */
using System;
using System.Collections.Generic;

public class Armor : Item {
	public ArmorMaterial material;
	public List<STRIKE_LOC> coverage;

	public bool covers(STRIKE_LOC location) {
		if (coverage [0] == STRIKE_LOC.EVERYTHING)
			return true;
		return coverage.Contains (location);
	}

	public int bonusAgainstAspect(ASPECT aspect) {
		switch(aspect) {
		case ASPECT.BLUNT: return material.bluntDef;
		case ASPECT.EDGE: return material.edgeDef;
		case ASPECT.POINT: return material.pointDef;
		case ASPECT.BEST: throw new ArgumentException("Armor cannot be used against ASPECT.BEST");
		}
		return 0;
	}
}
