/*
 * Resolves one melee exchange between two units. meleeAttack rolls a defense chance and an attack
 * chance and maps the two roll results through the table for the chosen defense type. It then
 * applies stumbles and fumbles and calls generateStrike for each side that hits. generateStrike
 * picks a body location, rolls damage against armour and passes the injury to deliverDamage. The
 * last* statics hold the current exchange, and resolveStumbles, generateStrike and deliverDamage
 * read them, so they must be set first.
 */
using System;
using UnityEngine;
using System.Linq;

public class CombatSimulator : MonoBehaviour {
	public static Unit lastAttacker;
	public static Unit lastDefender;
	public static DEFENSETYPE lastDefenseType;
	public static AIMZONE lastAimZone;
	public static TR lastResult;
	public static ASPECT lastAspect;

	// Основная функция атаки
	// attacker атакует defender, deftype показывает вид защиты,
	// aim характеризует прицел атаки, weaponAspect вид оружия

	public static TR meleeAttack(Unit attacker, Unit defender, DEFENSETYPE deftype=DEFENSETYPE.DODGE, AIMZONE aim=AIMZONE.MID, ASPECT weaponAspect=ASPECT.BEST) {
		// Сохраним последние данные для логирования
		lastAttacker = attacker;
		lastDefender = defender;
		lastDefenseType = deftype;
		lastAimZone = aim;
		// BEST is resolved before it is stored, so lastAspect and generateStrike see a concrete
		// aspect.
		if (weaponAspect == ASPECT.BEST) weaponAspect = attacker.equippedWeapon.getBestAspect();
		lastAspect = weaponAspect;

		// Each swing tires the attacker. With weapon weight 5 and endurance 2 this adds (5 + 3) /
		// 12, about 0.67.
		attacker.fatigueLevel += (attacker.equippedWeapon.weight + 3f) / (attacker.endurance * 6);

		// Фаза 1: получение результата защиты
		int baseChance = 0;
		switch (deftype) {
		case DEFENSETYPE.COUNTERSTRIKE:
		case DEFENSETYPE.BLOCK: {
			// Block and counterstrike share this branch. A carried shield replaces weapon skill as
			// the defense chance, and only the shield path tries a level-up.
			if (defender.offhandShield == null) { // Если нет щита то работает наше оружие
				baseChance = getAttackSkillBonus (defender) + defender.equippedWeapon.DefenseBonus;
				defender.fatigueLevel += defender.equippedWeapon.weight/(defender.endurance*6 + 5);
			} else {
				baseChance = defender.Shield + defender.offhandShield.DefenseBonus;
				defender.fatigueLevel += defender.offhandShield.weight/(defender.endurance*6 + 10);
				defender.tryShieldLvlup();
			}
		} break;
		case DEFENSETYPE.DODGE: 
			baseChance = defender.Dodge; defender.fatigueLevel += defender.encumberanceLevel/60f ; defender.tryDodgeLvlup(); break;
		}

		// Фаза 2: Получение результата атаки
		int attackRollBase = getAttackSkillBonus (attacker, true);
		if (aim != AIMZONE.MID)
			attackRollBase -= 10;
		if (defender.unconscious || defender.fellDown)
			attackRollBase += 20;

		// Both chances are capped at 95. Example: skill 50, a high aim (-10), a fallen defender
		// (+20), weapon bonus 5 and physical penalty 2 give 50 - 10 + 20 + 5 - 10 = 55.
		ROLL_RESULTS attackResult = Chance.rollOnTable(Mathf.Min(attackRollBase + attacker.equippedWeapon.AttackBonus - attacker.getPhysicalPenalty()*5, 95));
		ROLL_RESULTS defenseResult= Chance.rollOnTable(Mathf.Min(baseChance - defender.getPhysicalPenalty()*5, 95));

		CombatLogger.logResults (attacker, defender, attackResult, defenseResult, deftype);
		// This has to come after the last* assignments and before resolveStumbles and
		// generateStrike, because those read lastResult instead of taking it as an argument.
		lastResult = getDefenseResult(attackResult, defenseResult, deftype);
		CombatLogger.logHits (attacker, defender, lastResult);

		resolveStumbles ();

		if (didAttackHit (lastResult))
			generateStrike (attacker, defender, weaponAspect);

		// On BS1 or BS2 both checks pass and each side strikes. The counter blow passes no aspect,
		// so it uses the defender weapon's best aspect.
		if (didDefenseHit(lastResult))
			generateStrike (defender, attacker);

		return lastResult;
	}

	public static void deliverDamage(Unit damaged, INJ injury) {
		if (INJ.NO == injury) {
			BattleLog.Log("Удар был поглощен броней.", "green", true);
			return;
		}
		// Effects are read from the enum name. A trailing S makes the unit stumble against
		// lastAttacker, a trailing F makes it fumble, and a leading K adds a kill roll. The second
		// character is read as a digit, so a name starting "K3" gives killRoll(3) and
		// getInjured(3).
		string injuryDescr = injury.ToString();
		
		if (injuryDescr.Last().Equals('S')) // Stumble
			damaged.stumble(lastAttacker);
		if (injuryDescr.Last().Equals('F')) // Fumble, loss of balance
			damaged.fumble();
		if (injuryDescr.First().Equals('K')) // Kill roll
			damaged.killRoll(injuryDescr[1] - '0');
		
		damaged.getInjured(injuryDescr[1] - '0');
	}

	private static void generateStrike(Unit attacker, Unit defender, ASPECT weaponAspect=ASPECT.BEST) {
		if (weaponAspect == ASPECT.BEST) weaponAspect = attacker.equippedWeapon.getBestAspect();

		// Get bodypart struck
		byte table100roll = (byte)Chance.rolld100(offset:0);
		byte[] hittable = COMBAT_TABLE.MIDAIM;
		if (lastAimZone == AIMZONE.LOW) hittable = COMBAT_TABLE.LOWAIM;
		if (lastAimZone == AIMZONE.HIGH) hittable = COMBAT_TABLE.HIGHAIM;

		byte bodyPart = 0;
		// Finds the first index whose cumulative threshold is at least the d100 roll; for example,
		// a roll of 40 stops at the first entry of 40 or more. That index is then cast to
		// STRIKE_LOC.
		for (;table100roll > hittable[bodyPart];bodyPart++);
		STRIKE_LOC hitBodypart = (STRIKE_LOC)bodyPart;

		// Sum for base damage
		int impactLevel = getImpactLevel (lastResult); 
		int baseDamage = attacker.equippedWeapon.getWeaponAspectBonus(weaponAspect);

		// bodyPart is reused here as a plain counter, since hitBodypart already holds the
		// location. Impact level 3 adds three d6 to the weapon's aspect bonus.
		for (bodyPart = 0; bodyPart < impactLevel; bodyPart++)
			baseDamage += Chance.rolld6(offset:0); // one d6 per impact level
		// Subtract armor protection
		baseDamage -= getTotalArmorAgainst(defender, weaponAspect, hitBodypart);

		CombatLogger.logWounds (defender, hitBodypart, weaponAspect);
		INJ inflictedInjury = INJ.NO; // By default the strike is absorbed by armor
		if (baseDamage > 0) {
			// Damage left after armour is grouped into bands of four and capped at column 4.
			// Example: 1-4 gives 0, 5-8 gives 1, 17 or more gives 4. Zero or less stays NO,
			// meaning absorbed.
			baseDamage = Mathf.Min(((baseDamage-1)/4),4);
			// Get Injury from two-dimensional array INJ[hit location][base damage]
			inflictedInjury = COMBAT_TABLE.IMPACT_TABLE[(byte)hitBodypart, baseDamage];
		}
		deliverDamage (defender, inflictedInjury);
	}

	private static void resolveStumbles() {
		TR result = lastResult; Unit attacker = lastAttacker; Unit defender = lastDefender;
		switch(result) {
		case TR.AS: attacker.stumble(defender); break;
		case TR.AF: attacker.fumble(); break;
		case TR.DS: defender.stumble(attacker); break;
		case TR.DF: defender.fumble(); break;
		case TR.BS: attacker.stumble(defender); defender.stumble(attacker); break;
		case TR.BF: attacker.fumble(); defender.fumble(); break;
		case TR.DTA: GameController.MoveOutOfOrder(defender);
			break;
		}
	}

	// Получает результат броска атаки и броска защиты, возвращает
	// результат атаки, основываясь на типе защиты (например, Dodge или Block)
	private static TR getDefenseResult(ROLL_RESULTS attackResult, ROLL_RESULTS defenseResult, DEFENSETYPE deftype) {
		switch(deftype) {
		case DEFENSETYPE.DODGE : return COMBAT_TABLE.DODGE[(byte)attackResult, (byte)defenseResult]; 
		case DEFENSETYPE.COUNTERSTRIKE: return COMBAT_TABLE.COUNTERSTRIKE[(byte)attackResult, (byte)defenseResult];
		case DEFENSETYPE.BLOCK : return COMBAT_TABLE.BLOCK[(byte)attackResult, (byte)defenseResult];
		// IGNORE and any unlisted type end up here, and that table is indexed by the attack result
		// alone.
		default: return COMBAT_TABLE.IGNORE[(byte)attackResult];
		}
	}

	// These have simple functions, but gotta clear the intent of the whole code
	private static bool didAttackHit(TR attack) {
		return In (attack, TR.A1, TR.A2, TR.A3, TR.A4, TR.BS1, TR.BS2);
	}

	private static bool didDefenseHit(TR defense) {
		    return In (defense, TR.D1, TR.D2, TR.D3, TR.BS1, TR.BS2);
	}

	/// <summary>
	/// The level sets how many d6 generateStrike rolls; results without a hit give 0.
	/// </summary>
	private static int getImpactLevel(TR attack) {
		if (In (attack, TR.A1,TR.BS1, TR.D1)) return 1;
		if (In (attack, TR.A2,TR.BS2, TR.D2)) return 2;
		if (In (attack, TR.A3, TR.D3)) return 3;
		if (attack == TR.A4) return 4;
		return 0;
	}

	public static int getAttackSkillBonus(Unit from, bool improveChance = false) {
		int baseChance = 0;
		switch (from.equippedWeapon.skill) {
		case WEAPON_TYPE.CLUB: baseChance = from.Club; break;
		case WEAPON_TYPE.POLEARM: baseChance = from.Polearm; break;
		case WEAPON_TYPE.SHIELD: baseChance = from.Shield; break;
		case WEAPON_TYPE.SWORD: baseChance =from.Sword; break;
		case WEAPON_TYPE.UNARMED: baseChance = from.Unarmed; break;
		default: baseChance = from.Unarmed; break;
		}
		if (improveChance)
			from.tryWeaponSkillLvlup ();
		return  baseChance;
	}

	private static int getTotalArmorAgainst(Unit struck, ASPECT weaponAspect, STRIKE_LOC bodypart) {
		int armorSum = 0;
		// Every worn piece that covers the location adds its value, so layered armour stacks.
		foreach (Armor i in struck.armor) {
			if (i.covers(bodypart))
				armorSum += i.bonusAgainstAspect(weaponAspect);
		}
		return armorSum;
	}

	public static bool In<T>(T item, params T[] list) {
		return list.Contains(item);
	}
}
