/*
 * Turns the outcome of one melee exchange into battle-log lines, picking a random phrasing each
 * time. CombatSimulator.meleeAttack calls logResults with the two rolls and then logHits with the
 * table result. generateStrike calls logWounds once for each strike that lands. All output goes
 * through BattleLog.Log with a colour name, and the class keeps no state, so the order of log
 * lines follows the order of these calls.
 */
using System;
using UnityEngine;

public class CombatLogger : MonoBehaviour {
	/// <summary>
	/// Builds one sentence from the attacker name, the attack phrase, the separator ", а ", the
	/// defender name and the defense phrase. A roll result not listed in a switch leaves its phrase
	/// empty. The defense phrase depends on both the defense type and the defense roll.
	/// </summary>
	internal static void logResults(Unit attacker, Unit defender, ROLL_RESULTS attackResult, ROLL_RESULTS defenseResult, DEFENSETYPE defenseType) {
		string attackDescr = string.Empty;
		switch (attackResult) {
			case ROLL_RESULTS.CF:
				attackDescr = randomMsg ("совершает маневр который тяжело назвать атакой", "промахивается абсолютно"); break;
			case ROLL_RESULTS.MF:
				attackDescr = randomMsg ("бьет медленно и слабо", "совершает слабый выпад", "замахивается слишком поздно");  break;
			case ROLL_RESULTS.MS:
				attackDescr = randomMsg ("успешно замахивается", "бьет точно и быстро", "атакует так же как собирался");  break;
			case ROLL_RESULTS.CS:
				attackDescr = randomMsg ("с легкостью попадает", "совершает идеальный выпад", "жалит как пчела");  break;
		}

		string defenseDescr = string.Empty;
		if (defenseType==DEFENSETYPE.DODGE) {
			switch (defenseResult) {
				case ROLL_RESULTS.CF:
					defenseDescr = randomMsg ("запутывается в своих ногах", "ловок как связанный камень"); break;
				case ROLL_RESULTS.MF:
					defenseDescr = randomMsg ("уворачивается поздно", "уворачивается не в ту сторону", "неудачно приседает"); break;
				case ROLL_RESULTS.MS:
					defenseDescr = randomMsg ("успешно отскакивает", "удачно приседает", "делает шаг в сторону"); break;
				case ROLL_RESULTS.CS:
					defenseDescr = randomMsg ("увернулся ещё до начала атаки", "льется как вода"); break;
			}
		}
		if (defenseType==DEFENSETYPE.BLOCK) {
			switch (defenseResult) {
				case ROLL_RESULTS.CF:
					defenseDescr = randomMsg ("забыл что находится в битве", "едва ли поднимает оружие"); break;
				case ROLL_RESULTS.MF:
					defenseDescr = randomMsg ("ставит блок не в ту сторону", "блокирует поздно", "блокирует неудачно"); break;
				case ROLL_RESULTS.MS:
					// Unlike the other phrases, the middle option reads both units' equipped
					// weapon names, so both units need an equippedWeapon whenever a block
					// succeeds.
					defenseDescr = randomMsg ("ставит блок", "отражает " + attacker.equippedWeapon.game_name + " " + defender.equippedWeapon.game_name_genitive, "пытается отразить удар своим"); break;
				case ROLL_RESULTS.CS:
					defenseDescr = randomMsg ("ставит идеальный блок", "блокировал ещё до того как атака началась", "отражает атаку как мастер"); break;
			}
		}
		if (defenseType==DEFENSETYPE.COUNTERSTRIKE) {
			switch (defenseResult) {
				case ROLL_RESULTS.CF:
					defenseDescr = randomMsg ("пытается удержать оружие в руках", "пытается вспомнить каким концом нужно бить"); break; 
				case ROLL_RESULTS.MF:
					defenseDescr = randomMsg ("контратакует слишком поздно", "бьет в ответ, но поздно и медленно", "неудачно бьет в ответ"); break;
				case ROLL_RESULTS.MS:
					defenseDescr = randomMsg ("отвечает тем же", "контратакует в надежде попасть первым", "тут же отвечает ударом"); break;
				case ROLL_RESULTS.CS:
					defenseDescr = randomMsg ("не нуждается в защите, и бьет сам", "ударил первым", "показывает как выглядит настоящяя атака"); break;
			}
		}
		// IGNORE gets a fixed phrase because for that type the result table uses only the attack
		// roll.
		if (defenseType == DEFENSETYPE.IGNORE)
			defenseDescr = "не может защититься";
		BattleLog.Log (attacker.game_name + " " + attackDescr + ", а " + defender.game_name + " " + defenseDescr + ".", "black", true);
	}

	internal static void logHits(Unit attacker, Unit defender, TR tableRoll) {
		string hitDescription = string.Empty;

		// A fallen or unconscious defender gets an extra line, logged before the hit description;
		// this is the case where meleeAttack adds 20 to the attack roll.
		if (defender.fellDown || defender.unconscious) {
			BattleLog.Log(attacker.game_name + " бьет лежащего.", "black", true);
		}
		// resolveStumbles and the hit checks group the cases: A1–A4 are attacker hits, AF/AS
		// attacker fumble or stumble, DTA an extra move for the defender, DF/DS defender fumble or
		// stumble, D1–D3 counter hits, and BF/BS and BS1/BS2 affect both fighters.
		switch (tableRoll) {
			case TR.M: 
				hitDescription = randomMsg (
					"Удар проходит мимо цели. ",
					"Атака неудачна. ",
					"Попаданий нет. ",
					defender.game_name + " избегает атаки " + attacker.equippedWeapon.game_name_genitive + ".",
					"Мимо. "); break;
			case TR.A1: case TR.A2: case TR.A3: case TR.A4:
				hitDescription = randomMsg ("Удар " + attacker.equippedWeapon.game_name_genitive + " попадает по " + defender.game_name + "у. ",
					defender.game_name + " не смог избежать удара " + attacker.equippedWeapon.game_name_genitive, 
					attacker.game_name + " успешно наносит удар " + attacker.equippedWeapon.game_name_genitive + "."); break;
			case TR.AF: case TR.AS: 
				hitDescription = randomMsg (attacker.game_name + " тянется слишком далеко, и теряет баланс. ",
					"Неудачная атака " + attacker.game_name + "а выводит его из равновесия. ",
					attacker.game_name + " ставит себя в неуодбное положение. "); break;
			// For DTA the line stays empty when the defender is unconscious, because
			// PerformActualAttack grants no extra move to an unconscious unit.
			case TR.DTA: hitDescription = "" ; if(!defender.unconscious) hitDescription+=  defender.game_name + " успеет ударить дважды."; break;
			case TR.DF: case TR.DS: 
				hitDescription = randomMsg (defender.game_name + " избегает атаки, но теряет равновесие.",
					defender.game_name + " уворачивается от атаки приземлением на задницу."); break;
			case TR.D1: case TR.D2: case TR.D3: 
				hitDescription = defender.game_name + " умудряется обернуть атаку обратно на " + attacker.game_name + "а."; break;
			case TR.Block:
				hitDescription = randomMsg ("Удар отскакивает от блока.", 
					"Блок поглощает весь урон.",
					"У " + attacker.game_name + "а не получается пробить блок."); break;
			case TR.BF: case TR.BS:
				hitDescription = "Неумело спотыкаясь, оба бойца наносят урон только своей репутации."; break;
			case TR.BS1: case TR.BS2:
				hitDescription = "Оба бойца бьют друг по другу, забыв про защиту."; break;
		}
			
		BattleLog.Log (hitDescription, "black", true);
	}

	/// <summary>
	/// This runs before damage is worked out, so the line names the location and aspect even when
	/// armour then absorbs the whole blow and deliverDamage logs that in green.
	/// </summary>
	internal static void logWounds(Unit struck, STRIKE_LOC hitPart, ASPECT weaponAspect) {
		string woundReport = struck.game_name + " получил ";
		// ASPECT.BEST has no case here; generateStrike replaces BEST with the weapon's best aspect
		// before it calls this method.
		switch (weaponAspect) {
			case ASPECT.BLUNT: woundReport += "тупое"; break;
			case ASPECT.EDGE: woundReport += randomMsg ("резаное", "рваное", "рубленое"); break;
			case ASPECT.POINT: woundReport += "колющее"; break;
		}
		woundReport += " ранение в ";
		switch (hitPart) {
			case STRIKE_LOC.ABDOMEN: woundReport += "брюхо"; break;
			case STRIKE_LOC.CALF: woundReport += "голень"; break;
			case STRIKE_LOC.ELBOW: woundReport += "локоть"; break;
			case STRIKE_LOC.FACE: woundReport += "морду"; break;
			case STRIKE_LOC.FOOT: woundReport += "стопу"; break;
			case STRIKE_LOC.FOREARM: woundReport += "предплечье"; break;
			case STRIKE_LOC.GROIN: woundReport += "пах"; break;
			case STRIKE_LOC.HAND: woundReport += "руку"; break;
			case STRIKE_LOC.HIP: woundReport += "таз"; break;
			case STRIKE_LOC.KNEE: woundReport += "колено"; break;
			case STRIKE_LOC.NECK: woundReport += "шею"; break;
			case STRIKE_LOC.SHOULDER: woundReport += "плечо"; break;
			case STRIKE_LOC.SKULL: woundReport += "темя"; break;
			case STRIKE_LOC.THIGH: woundReport += "бедро"; break;
			case STRIKE_LOC.THORAX: woundReport += "грудь"; break;
			case STRIKE_LOC.UPPER_ARM: woundReport += "предплечье"; break;
		}
		woundReport += ".";
		BattleLog.Log (woundReport, "maroon", true);
	}

	/// <summary>
	/// UnityEngine.Random.Range with int arguments excludes the upper bound, so every listed phrase
	/// is equally likely and the index stays inside the array.
	/// </summary>
	private static string randomMsg(params string[] list) {
		return list [UnityEngine.Random.Range (0, list.Length)];
	}
}
