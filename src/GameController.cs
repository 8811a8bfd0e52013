/*
 * Drives turn order through the static state field. An attack runs as a chain: UnitAttacks stores
 * both units and asks for an aspect, SetAttackAspect asks for an aim, SetAttackAim asks for a
 * defense, and SetDefense runs PerformActualAttack, which picks the next state. Player choices
 * come from GameMenu prompts. AI actions recharge aiStep, and Update cools it down every frame.
 * turn advances once every non-player unit has moved.
 */
using System.Linq;
using UnityEngine;

// Global functions that control the game flow.
public class GameController : MonoBehaviour {
	public static GAME_STATE state;

	public static DEFENSETYPE currentDefense;
	public static AIMZONE currentAim;
	public static ASPECT currentAspect;

	public static Unit attacker;
	public static Unit defender;

	public static Unit outOfOrder;
	public static GAME_STATE savedState;

	public static int turn = 0;
	public static MaxMinFloat aiStep = new MaxMinFloat(0,0,0);

	private void Start() {
	}

	private void Update() {
		aiStep.Cooldown(-1);
	}

	public static void Restart() {
		state = GAME_STATE.InMenu;
		Map.Restart();
		StatsScreen.Reset();
	}

	public static void GameOver() {
		state = GAME_STATE.InMenu;
		GameMenu.GameOver();
	}

	/// <summary>
	/// Saves the current state and the unit owed an extra move. PerformActualAttack reads
	/// outOfOrder to decide whether AiOutOfOrder survives the exchange.
	/// </summary>
	public static void MoveOutOfOrder(Unit lucker) {
		savedState = state;
		outOfOrder = lucker;
		// user or ai
		if (lucker.isPlayer()) 
			state = GAME_STATE.AiOutOfOrder;
		else 
			state = GAME_STATE.AiOutOfOrder;
	}

	public static void UnitAttacks(Unit _attacker, Unit _defender) {
		// During an out-of-order move, lastMove is left as it was.
		if(state!=GAME_STATE.AiOutOfOrder)
			_attacker.lastMove = turn;
		// Saved for PerformActualAttack, which tells an out-of-order attack by it.
		savedState = state;
		state = GAME_STATE.AttackAspectQuery;

		attacker = _attacker;
		defender = _defender;

		if (attacker.isPlayer()) {
			GameMenu.AskAttackAspect();
		} else {
			BattleLog.Log (attacker.game_name + " пытается ударить тебя " + attacker.equippedWeapon.game_name_genitive, "black", true);
			aiStep.Recharge();
		}
	}

	public static void UnitMoves(Unit moved) {
		// Moving recovers 0.3 fatigue, clamped at zero.
		moved.fatigueLevel -= 0.3f;
		if (moved.fatigueLevel < 0.0f) moved.fatigueLevel = 0.0f;
		if(state!=GAME_STATE.AiOutOfOrder)
			moved.lastMove = turn;

		if (moved.isPlayer ()) {
			if (state != GAME_STATE.AiOutOfOrder)
				state = GAME_STATE.AIMove;
			else
				state = GAME_STATE.Movement;
			// if noone's left alive
			if (Map.map.units.Count == 1)
				state = GAME_STATE.Movement;
		} else {
			aiStep.Recharge ();
			if (isAllAIMoved ()) {
				turn++;
				state = GAME_STATE.Movement;
			}
		}
	}
		
	public static void SetAttackAspect(ASPECT aspect) {
		currentAspect = aspect;
		state = GAME_STATE.AttackAimQuery;
		if (attacker.isPlayer()) {
			GameMenu.AskAttackAim ();
		}
	}

	public static void SetAttackAim(AIMZONE aim) {
		currentAim = aim;
		state = GAME_STATE.DefenseQuery;
		if (defender.isPlayer ()) {
			GameMenu.AskDefense();
		} 
	}

	public static void SetDefense(DEFENSETYPE defense) {
		currentDefense = defense;
		PerformActualAttack ();
	}

	private static void PerformActualAttack() {
		GameMenu.QueryTurnOff();
		// meleeAttack can change state; a DTA result sets AiOutOfOrder through MoveOutOfOrder.
		CombatSimulator.meleeAttack(attacker, defender, currentDefense, currentAim, currentAspect);
		// The hero's death ends play until the restart.
		if (state == GAME_STATE.InMenu)
			return;
		// A move granted out of order in this exchange (the tables' DTA, a fall) is taken first.
		bool granted = state == GAME_STATE.AiOutOfOrder && !outOfOrder.unconscious && Map.map.units.Contains(outOfOrder);

		if (attacker.isPlayer ()) {
			if (state != GAME_STATE.AiOutOfOrder && savedState != GAME_STATE.AiOutOfOrder)
				state = GAME_STATE.AIMove;
			else
				state = GAME_STATE.Movement;
			// if noone's left alive and there's only one unit
			if (Map.map.units.Count == 1)
				state = GAME_STATE.Movement;
		} else {
			aiStep.Recharge ();
			state = GAME_STATE.AIMove;
			// marginal case(but still)
			if (Map.map.units.Count == 1)
				state = GAME_STATE.Movement;
			if (isAllAIMoved()) {
				turn++;
				state = GAME_STATE.Movement;
			}
		}
		// granted was captured before the branches above overwrote state, so a surviving unit that
		// is owed an extra move still gets it next.
		if (granted)
			state = GAME_STATE.AiOutOfOrder;
	}

	private static bool isAllAIMoved() {
		// A single remaining unit also counts as all moved, so play returns to Movement instead of
		// waiting.
		return Map.map.units.All(t=>t.isMoved() || t.isPlayer()) || Map.map.units.Count == 1;
	}
}
