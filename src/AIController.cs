/*
 * Answers combat queries and takes turns for a computer-controlled unit by polling
 * GameController's shared state each frame. Queries addressed to this unit are answered from the
 * selected* fields, and subclasses override the Select and TakeTurn methods to pick values before
 * calling the base versions.
 */
using UnityEngine;

public class AIController : MonoBehaviour {
    public Unit unit;
    protected DEFENSETYPE selectedDefense;
    protected ASPECT selectedAspect = ASPECT.BEST;
    protected AIMZONE selectedAim = AIMZONE.MID;

    void Awake () {
        unit = transform.GetComponent<Unit>();
	}
	
	// Update is called once per frame
	void Update () {
        CheckForDefense();
        CheckForAspect();
        CheckForAim();
        // Queries are answered before the turn check, and aiStep is recharged just before TakeTurn
        // runs.
        if (isMyTurn()) {
            GameController.aiStep.Recharge();
            TakeTurn();
        }
	}

    /// <summary>
    /// True in the AI movement phase once aiStep is at its minimum and this unit has not moved yet,
    /// or when GameController has handed this exact unit an out-of-order turn.
    /// </summary>
    bool isMyTurn() {
        return (GameController.state == GAME_STATE.AIMove && GameController.aiStep.isMin() && !unit.isMoved())
            || (GameController.state == GAME_STATE.AiOutOfOrder && GameController.outOfOrder == unit);
    }

    void CheckForDefense() {
        if (GameController.state == GAME_STATE.DefenseQuery && GameController.defender == unit) {
            SelectDefense();
        }
    }

    void CheckForAspect() {
        if (GameController.state == GAME_STATE.AttackAspectQuery && GameController.attacker == unit) {
            SelectAttackAspect();
        }
    }

    void CheckForAim() {
        if (GameController.state == GAME_STATE.AttackAimQuery && GameController.attacker == unit) {
            SelectAttackAim();
        }
    }

    public virtual void SelectDefense() {
        if (!unit.unconscious) {
            GameController.SetDefense(selectedDefense);
        } else {
            GameController.SetDefense(DEFENSETYPE.IGNORE);
        }
    }

    public virtual void SelectAttackAspect() {
        GameController.SetAttackAspect(selectedAspect);
    }

    public virtual void SelectAttackAim() {
        GameController.SetAttackAim(selectedAim);
    }

    public virtual void TakeTurn() {
        if (unit.unconscious) {
            unit.SkipTurn();
            return;
        }
    }
}
