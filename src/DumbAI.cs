/*
 * Makes an AI unit pick defenses and aim zones by chained random checks, keep the inherited attack
 * aspect, and on its turn step along the line towards the player unit; an unconscious or fallen
 * unit skips its turn instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DumbAI : AIController {

    public override void SelectDefense() {
        // Each later branch is reached only when every earlier check fails; if Try(50) is a 50%
        // roll, this gives DODGE 50%, BLOCK 25% and COUNTERSTRIKE 25%.
        if (Chance.Try(50)) {
            selectedDefense = DEFENSETYPE.DODGE;
        } else if (Chance.Try(50)) {
            selectedDefense = DEFENSETYPE.BLOCK;
        } else {
            selectedDefense = DEFENSETYPE.COUNTERSTRIKE;
        }
        base.SelectDefense();
    }

    public override void SelectAttackAspect() {
        base.SelectAttackAspect();
    }

    public override void SelectAttackAim() {
        // Read as percent rolls, the chain gives MID 33%, LOW about 22% (0.67 × 0.33) and HIGH
        // about 45%.
        if (Chance.Try(33)) {
            selectedAim = AIMZONE.MID;
        } else if (Chance.Try(33)) {
            selectedAim = AIMZONE.LOW;
        } else {
            selectedAim = AIMZONE.HIGH;
        }
        base.SelectAttackAim();
    }

    public override void TakeTurn() {
        if (unit.unconscious || unit.fellDown) {
            unit.SkipTurn();
        } else {
            MoveTowardsPlayer();
        }
    }

    /// <summary>
    /// Aims at the point before the last on the line to the player, or at index 1 when that point
    /// is more than 2 from the unit by AbsDif. When the player is more than 2 away, the unit faces
    /// that point and turns one step left or right at random if the point is impassable or holds a
    /// unit; otherwise it faces the player. Either way it steps forward.
    /// </summary>
    void MoveTowardsPlayer() {
        Unit player = PlayerController.self.unit;
        List<Point2d> points = Map.GetPointsOnLine(unit.x, unit.y, player.x, player.y).ToList();
        Point2d p = points.ElementAtOrDefault(points.Count - 2);
        if (p.AbsDif(unit.x, unit.y) > 2) {
            p = points.ElementAtOrDefault(1);
        }
        if (new Point2d(unit.x, unit.y).AbsDif(player.x, player.y) > 2) {
            RotateTowardsPoint(p);
            if (!Map.IsPassable(p.x, p.y) || Map.HasUnit(p.x, p.y)) {
                RotateTowardsPoint(p);
                if (Chance.Try(50)) {
                    unit.RotateLeft();
                } else {
                    unit.RotateRight();
                }
            }
            
        } else {
            p = new Point2d(player.x, player.y);
            RotateTowardsPoint(p);
        }
        unit.StepForward();
    }

    /// <summary>
    /// Faces the neighbouring cell towards the point (it may be two cells away). Positive dx faces
    /// West and positive dy faces North, and a zero offset keeps the current facing.
    /// </summary>
    void RotateTowardsPoint(Point2d p) {
        // Sign reduces any offset to -1, 0 or 1, so dx = 2, dy = -2 yields SouthWest just as an
        // adjacent cell would.
        int dx = System.Math.Sign(p.x - unit.x);
        int dy = System.Math.Sign(p.y - unit.y);
        if (dx == -1 && dy == -1) {
            unit.direction = DIRECTION.SouthEast;
        } else if (dx == -1 && dy == 1) {
            unit.direction = DIRECTION.NorthEast;
        } else if (dx == 1 && dy == -1) {
            unit.direction = DIRECTION.SouthWest;
        } else if (dx == 1 && dy == 1) {
            unit.direction = DIRECTION.NorthWest;
        } else if (dx == 1) {
            unit.direction = DIRECTION.West;
        } else if (dx == -1) {
            unit.direction = DIRECTION.East;
        } else if (dy == 1) {
            unit.direction = DIRECTION.North;
        } else if (dy == -1) {
            unit.direction = DIRECTION.South;
        }
    }
}
