/*
 * use switches on effect. HEAL and RESTORE_STAMINA lower injury or fatigue by amount, floored at
 * zero; STR_INC, DEX_INC and STA_INC raise their stat and rerun setStartingSkills; END_INC raises
 * endurance only.
 */
using UnityEngine;

/// <summary>
/// Used up from the inventory: applies its effect by amount to the unit.
/// </summary>
public class Consumable : Item {

    public CONSUMABLE_EFFECT effect;
    public int amount;

    public void use(Unit unit)
    {
        switch (effect)
        {
            case CONSUMABLE_EFFECT.HEAL:
                unit.injuryLevel -= amount;
                // For example, injury 2 healed by 3 would give -1 and is clamped to 0.
                if (unit.injuryLevel < 0) unit.injuryLevel = 0;
                break;
            case CONSUMABLE_EFFECT.RESTORE_STAMINA:
                unit.fatigueLevel -= amount;
                if (unit.fatigueLevel < 0.0f) unit.fatigueLevel = 0.0f;
                break;
            case CONSUMABLE_EFFECT.STR_INC:
                unit.STR += amount;
                unit.setStartingSkills();
                break;
            case CONSUMABLE_EFFECT.DEX_INC:
                unit.DEX += amount;
                unit.setStartingSkills();
                break;
            case CONSUMABLE_EFFECT.STA_INC:
                unit.STA += amount;
                unit.setStartingSkills();
                break;
            case CONSUMABLE_EFFECT.END_INC:
                unit.endurance += amount;
                break;
        }
    }
}
