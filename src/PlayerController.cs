/*
 * Reads keyboard input for the player's unit and passes it to the unit and to GameController. Each
 * frame it recalculates encumbrance. During the Movement phase, or during an out-of-order turn
 * given to this unit, it handles movement, pickup and the inventory toggle. Whenever
 * GameController queries this unit as attacker or defender, keys 1–4 answer the query. Other
 * classes reach the player unit through the static self reference set in Awake.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    public static PlayerController self;
    public Unit unit;

	void Awake () {
        self = this;
        unit = transform.GetComponent<Unit>();
	}
	
	// Update is called once per frame
	void Update () {
        unit.calculateEncumberance();
        if (isMyMove()) {
            // Skipping does not end this frame's handling, so the input checks below still run.
            if (unit.unconscious || unit.fellDown)
                unit.SkipTurn();
            // Movement keys are ignored while the inventory is open because GameMenu also uses W
            // and S there to move the selection.
            if (!GameMenu.isInventoryOpened())
                MovementControl();
            ManageInventory();
        }
        // Only one query branch can match per frame, since each branch requires a different state.
        if (GameController.state == GAME_STATE.AttackAspectQuery && GameController.attacker == unit) {
            SelectAspect();
        } else if (GameController.state == GAME_STATE.AttackAimQuery && GameController.attacker == unit) {
            SelectAim();
        } else if (GameController.state == GAME_STATE.DefenseQuery && GameController.defender == unit){
            SelectDefense();
        }
	}

    bool isMyMove() {
        return GameController.state == GAME_STATE.Movement
            || (GameController.state == GAME_STATE.AiOutOfOrder && GameController.outOfOrder == unit);
    }

    void MovementControl() {
        if (Input.GetKeyDown(KeyCode.W)) {
            unit.StepForward();
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            unit.StepForward(-1);
        }
        if (Input.GetKeyDown(KeyCode.A)) {
            unit.RotateLeft();
        }
        if (Input.GetKeyDown(KeyCode.D)) {
            unit.RotateRight();
        }
        if (Input.GetKeyDown(KeyCode.Q)) {
            unit.StrafeLeft();
        }
        if (Input.GetKeyDown(KeyCode.E)) {
            unit.StrafeRight();
        }
        if (Input.GetKeyDown(KeyCode.Z)) {
            unit.SkipTurn();
        }
        if (Input.GetKeyDown(KeyCode.F)) {
            unit.PickUpItems();
        }
    }

    void ManageInventory() {
        if (Input.GetKeyDown(KeyCode.I)) {
            GameMenu.ToggleInventory();
        }
    }

    void SelectDefense() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            GameController.SetDefense(DEFENSETYPE.BLOCK);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            GameController.SetDefense(DEFENSETYPE.DODGE);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3)) {
            GameController.SetDefense(DEFENSETYPE.COUNTERSTRIKE);
        }
        // An unconscious defender answers IGNORE without waiting for a key; this check runs after
        // any key pressed in the same frame.
        if (Input.GetKeyDown(KeyCode.Alpha4) || unit.unconscious) {
            GameController.SetDefense(DEFENSETYPE.IGNORE);
        }
    }

    void SelectAim() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            GameController.SetAttackAim(AIMZONE.MID);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            GameController.SetAttackAim(AIMZONE.HIGH);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3)) {
            GameController.SetAttackAim(AIMZONE.LOW);
        }
    }

    /// <summary>
    /// Keys for aspects the weapon lacks (value -1) do nothing, which matches the greyed-out
    /// buttons in GameMenu.
    /// </summary>
    void SelectAspect() {
        Weapon weapon = self.unit.equippedWeapon;
        if (Input.GetKeyDown(KeyCode.Alpha1) && weapon.Blunt != -1) {
            GameController.SetAttackAspect(ASPECT.BLUNT);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) && weapon.Edge != -1) {
            GameController.SetAttackAspect(ASPECT.EDGE);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3) && weapon.Point != -1) {
            GameController.SetAttackAspect(ASPECT.POINT);
        }
    }
}
