/*
 * Checks the dungeon's combat rules with xUnit. Most facts first call Play to build the example
 * scene, then change the hero, a goblin or item prefabs, and compare stats, roll results, fatigue
 * and BattleLog text with fixed figures. Prefab finds items by game_name in Map.map.items and
 * hands back the shared entry, so tests that consume an item copy it with Instantiate first. Call
 * reaches CombatSimulator's non-public static rules by reflection. The facts that use only Chance
 * or Call skip Play. Several facts change prefabs, or static state such as
 * CombatSimulator.lastAttacker, in place.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the dungeon's fights rest on, tried on the example scene's hero, goblins and items.
/// </summary>
public partial class DungeonTests
{
    /// <summary>
    /// Gives the first T in the prefab list whose game_name matches. First throws
    /// InvalidOperationException when no item does, and changes to the result change the prefab
    /// itself.
    /// </summary>
    static T Prefab<T>(string name) where T : Item
    {
        return Map.map.items.OfType<T>().First(i => i.game_name == name);
    }

    /// <summary>
    /// A name that matches no method makes GetMethod return null, and Invoke then throws
    /// NullReferenceException. The result comes back boxed, hence the casts at the call sites.
    /// </summary>
    static object Call(string method, params object[] args)
    {
        return typeof(CombatSimulator).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
    }

    [Fact]
    public void WeaponsAnswerTheBonusOfAnAspectAndTheirBestAspect()
    {
        Play();
        Weapon sword = Prefab<Weapon>("меч"), spear = Prefab<Weapon>("копьё"), club = Prefab<Weapon>("дубина");
        // The sword is expected to give 3 for edge, -1 for blunt and 2 for point, which makes EDGE
        // its best aspect.
        Assert.Equal((ASPECT.EDGE, 3, -1, 2), (sword.getBestAspect(), sword.getWeaponAspectBonus(ASPECT.EDGE), sword.getWeaponAspectBonus(ASPECT.BLUNT), sword.getWeaponAspectBonus(ASPECT.POINT)));
        // ASPECT.BEST is expected to answer the bonus of the weapon's best aspect: point, 4, for
        // the spear.
        Assert.Equal((ASPECT.POINT, 4), (spear.getBestAspect(), spear.getWeaponAspectBonus(ASPECT.BEST)));
        Assert.Equal(ASPECT.BLUNT, club.getBestAspect());
        // Sets Point on the prefab to 3, the edge bonus expected above, and still expects EDGE to
        // be best.
        sword.Point = 3;
        Assert.Equal(ASPECT.EDGE, sword.getBestAspect());
    }

    [Fact]
    public void ConsumablesApplyTheirEffectWhenEquipped()
    {
        Play();
        Consumable potion = Prefab<Consumable>("зелье силы");
        int club = Hero.Club;
        // The copy goes in at index 0, the slot that EquipItem(0) then takes.
        Hero.inventory.Insert(0, UnityEngine.Object.Instantiate(potion));
        Hero.EquipItem(0);
        // Club is expected to be the mean of 9, 9 and 8, divided as integers, times 4: 26 / 3 = 8,
        // so 32.
        Assert.Equal((9, ((9 + 9 + 8) / 3) * 4), (Hero.STR, Hero.Club));
        // Equipping a consumable is expected to take it out of the inventory.
        Assert.DoesNotContain(Hero.inventory, i => i is Consumable c && c.effect == CONSUMABLE_EFFECT.STR_INC);

        // A fresh copy is made for each effect, each with amount 2.
        foreach (CONSUMABLE_EFFECT effect in new[] { CONSUMABLE_EFFECT.DEX_INC, CONSUMABLE_EFFECT.STA_INC, CONSUMABLE_EFFECT.END_INC, CONSUMABLE_EFFECT.HEAL, CONSUMABLE_EFFECT.RESTORE_STAMINA })
        {
            Consumable c = UnityEngine.Object.Instantiate(potion);
            c.effect = effect;
            c.amount = 2;
            Hero.inventory.Insert(0, c);
            Hero.EquipItem(0);
        }
        // These are set after the loop, so the HEAL and RESTORE_STAMINA copies above ran earlier,
        // and the later heal and use calls have these values to undo.
        Hero.fatigueLevel = 1.5f;
        Hero.injuryLevel = 1;
        Assert.Equal((10, 10), (Hero.DEX, Hero.STA));
        // The mean (9 + 10 + 10) / 3 = 9, times 3, gives 27.
        Assert.Equal(((9 + 10 + 10) / 3) * 3, Hero.Sword);
        // The same mean of 9 plus 2 gives 11.
        Assert.Equal((9 + 10 + 10) / 3 + 2, Hero.endurance);

        Consumable heal = UnityEngine.Object.Instantiate(Prefab<Consumable>("лечебное зелье"));
        Hero.inventory.Insert(0, heal);
        Hero.EquipItem(0);
        Assert.Equal(0, Hero.injuryLevel);
        // use is called directly on the consumed copy with a changed effect, and fatigue is
        // expected to drop from 1.5 to 0.
        heal.effect = CONSUMABLE_EFFECT.RESTORE_STAMINA;
        heal.use(Hero);
        Assert.Equal(0f, Hero.fatigueLevel);
    }

    [Fact]
    public void RollOnTableSucceedsBelowTheTargetAndCriticalOnFives()
    {
        // The target is the first argument. 49 is a plain success and 45, a multiple of five, a
        // critical one. 50 is not below 50 and fails critically, and 51 fails plainly.
        Assert.Equal(ROLL_RESULTS.MS, Chance.rollOnTable(50, 49));
        Assert.Equal(ROLL_RESULTS.CS, Chance.rollOnTable(50, 45));
        Assert.Equal(ROLL_RESULTS.CF, Chance.rollOnTable(50, 50));
        Assert.Equal(ROLL_RESULTS.MF, Chance.rollOnTable(50, 51));
        Assert.Equal(ROLL_RESULTS.CF, Chance.rollOnTable(-5, 100));
    }

    [Fact]
    public void CombatTablesAreReadByAttackThenDefence()
    {
        // The attacker's result comes first, then the defender's, then the defence type. Swapping
        // CS and CF changes A3 into DTA.
        Assert.Equal(TR.A3, Call("getDefenseResult", ROLL_RESULTS.CS, ROLL_RESULTS.CF, DEFENSETYPE.DODGE));
        Assert.Equal(TR.DTA, Call("getDefenseResult", ROLL_RESULTS.CF, ROLL_RESULTS.CS, DEFENSETYPE.DODGE));
        Assert.Equal(TR.D2, Call("getDefenseResult", ROLL_RESULTS.CF, ROLL_RESULTS.MS, DEFENSETYPE.COUNTERSTRIKE));
        Assert.Equal(TR.Block, Call("getDefenseResult", ROLL_RESULTS.MS, ROLL_RESULTS.MS, DEFENSETYPE.BLOCK));
        Assert.Equal(TR.A4, Call("getDefenseResult", ROLL_RESULTS.CS, ROLL_RESULTS.CS, DEFENSETYPE.IGNORE));
        // Each expected level is the digit in the result's name, and 0 for Block.
        Assert.Equal((2, 3, 0), ((int)Call("getImpactLevel", TR.BS2), (int)Call("getImpactLevel", TR.D3), (int)Call("getImpactLevel", TR.Block)));
    }

    [Fact]
    public void ArmourCoversItsLocationsAndAddsUpAgainstAnAspect()
    {
        Play();
        // The scene's first armour piece on the hero is expected to cover the thorax and not the
        // skull, and to give 1, 2 and 1 against blunt, edge and point.
        Armor jacket = Hero.armor[0];
        Assert.True(jacket.covers(STRIKE_LOC.THORAX));
        Assert.False(jacket.covers(STRIKE_LOC.SKULL));
        Assert.Equal((1, 2, 1), (jacket.bonusAgainstAspect(ASPECT.BLUNT), jacket.bonusAgainstAspect(ASPECT.EDGE), jacket.bonusAgainstAspect(ASPECT.POINT)));
        Assert.Throws<ArgumentException>(() => jacket.bonusAgainstAspect(ASPECT.BEST));

        Hero.armor.Add(UnityEngine.Object.Instantiate(Prefab<Armor>("кольчуга")));
        // Covering pieces add up: on the thorax the jacket's 2 plus the mail's 4. On the neck only
        // the mail's 4 counts.
        Assert.Equal(2 + 4, Call("getTotalArmorAgainst", Hero, ASPECT.EDGE, STRIKE_LOC.THORAX));
        Assert.Equal(4, Call("getTotalArmorAgainst", Hero, ASPECT.EDGE, STRIKE_LOC.NECK));
        // Adding EVERYTHING to the mail's coverage is expected to make it count on the skull,
        // where its point bonus of 3 is the whole total.
        Hero.armor[1].coverage.Insert(0, STRIKE_LOC.EVERYTHING);
        Assert.Equal(3, Call("getTotalArmorAgainst", Hero, ASPECT.POINT, STRIKE_LOC.SKULL));
    }

    [Fact]
    public void InjuriesWoundStumbleFumbleOrCallForAKillRoll()
    {
        Play();
        // deliverDamage is given only the victim, so lastAttacker is set by hand. Endurance 30
        // keeps the hero's injury of 15 below it.
        Hero.endurance = 30;
        CombatSimulator.lastAttacker = Goblin;
        Assert.Contains("Удар был поглощен броней.", Log(() => CombatSimulator.deliverDamage(Hero, INJ.NO)));
        Assert.Equal(0, Hero.injuryLevel);
        Assert.Contains("После такого удара обычный человек уже не встанет.", Log(() => CombatSimulator.deliverDamage(Hero, INJ.G5A)));
        CombatSimulator.deliverDamage(Hero, INJ.S3);
        // Injury adds the digit of each code: G5A 5 and S3 3 make 8. M1S 1, S2F 2 and K4 4 then
        // bring it to 15.
        Assert.Equal(5 + 3, Hero.injuryLevel);
        Assert.Contains("Герой пытается устоять на ногах.", Log(() => CombatSimulator.deliverDamage(Hero, INJ.M1S)));
        Assert.Contains("Герой пытается удержать свое оружие.", Log(() => CombatSimulator.deliverDamage(Hero, INJ.S2F)));
        CombatSimulator.deliverDamage(Hero, INJ.K4);
        Assert.Equal(5 + 3 + 1 + 2 + 4, Hero.injuryLevel);
        Assert.Contains(Hero, Map.map.units);

        Unit goblin = Goblin;
        // With endurance 3 the same K4 is expected to kill the goblin and take it out of
        // Map.map.units.
        goblin.endurance = 3;
        Assert.Contains("Гоблин умирает от нанесенного удара.", Log(() => CombatSimulator.deliverDamage(goblin, INJ.K4)));
        Assert.DoesNotContain(goblin, Map.map.units);
    }

    /// <summary>
    /// Returns the whole log text after act runs, so Contains also matches lines written earlier.
    /// </summary>
    static string Log(Action act)
    {
        act();
        return BattleLog.instance.text.text;
    }

    [Fact]
    public void AttackingAndDefendingTire()
    {
        Play();
        Unit goblin = Goblin;
        goblin.encumberanceLevel = 3;
        CombatSimulator.meleeAttack(Hero, goblin, DEFENSETYPE.DODGE, AIMZONE.MID, ASPECT.EDGE);
        // (2 + 3) / 48 ≈ 0.1042 for the hero and 3 / 60 = 0.05 for the goblin, compared to four
        // decimal places.
        Assert.Equal((2f + 3f) / (8 * 6), Hero.fatigueLevel, 4);
        Assert.Equal(3 / 60f, goblin.fatigueLevel, 4);

        goblin.fatigueLevel = Hero.fatigueLevel = 0f;
        // The goblin attacks this time: it is expected to gain 6 / (its endurance × 6), and the
        // blocking hero 2 / 53 ≈ 0.0377.
        CombatSimulator.meleeAttack(goblin, Hero, DEFENSETYPE.BLOCK, AIMZONE.MID, ASPECT.BLUNT);
        Assert.Equal((3f + 3f) / (goblin.endurance * 6), goblin.fatigueLevel, 4);
        Assert.Equal(2f / (8 * 6 + 5), Hero.fatigueLevel, 4);

        Hero.fatigueLevel = 0f;
        Hero.offhandShield = Prefab<Weapon>("щит");
        // The shield prefab itself is assigned, not a copy. A counterstrike with it is expected to
        // cost the hero 5 / 58 ≈ 0.0862.
        CombatSimulator.meleeAttack(goblin, Hero, DEFENSETYPE.COUNTERSTRIKE, AIMZONE.MID, ASPECT.BLUNT);
        Assert.Equal(5f / (8 * 6 + 10), Hero.fatigueLevel, 4);
    }

    [Fact]
    public void ShockKnocksOutOrKillsAndTheKillRollNeedsMoreThanEndurance()
    {
        Play();
        Unit goblin = Goblin;
        // Injury equal to endurance with fatigue 0.5 is expected to knock the goblin out. With
        // both back at 0, checkShock is expected to clear unconscious again.
        goblin.injuryLevel = goblin.endurance;
        goblin.fatigueLevel = 0.5f;
        goblin.checkShock();
        Assert.True(goblin.unconscious);
        goblin.injuryLevel = 0;
        goblin.fatigueLevel = 0f;
        goblin.checkShock();
        Assert.False(goblin.unconscious);
        // A kill roll of 0 leaves the goblin, while endurance + 1, the smallest value above
        // endurance, removes it.
        goblin.killRoll(0);
        Assert.Contains(goblin, Map.map.units);
        goblin.killRoll(goblin.endurance + 1);
        Assert.DoesNotContain(goblin, Map.map.units);

        // At injury equal to endurance even fatigue 5 is expected to leave the hero conscious, and
        // one point more is expected to take him off the map.
        Hero.injuryLevel = Hero.endurance;
        Hero.fatigueLevel = 5f;
        Hero.checkShock();
        Assert.False(Hero.unconscious);
        Hero.injuryLevel++;
        Hero.checkShock();
        Assert.DoesNotContain(Hero, Map.map.units);
    }

    [Fact]
    public void SkillsAndEncumbranceFollowTheStats()
    {
        Play();
        Hero.STR = 20;
        Hero.DEX = 9;
        Hero.STA = 13;
        Hero.DodgeBonus = 5;
        Hero.setStartingSkills();
        // The expected endurance of 14 matches (20 + 9 + 13) / 3 with STR as set, not the 18 it is
        // expected to end at.
        Assert.Equal((18, 14, 50), (Hero.STR, Hero.endurance, Hero.Dodge));
        Assert.Equal((60, 36, 45, 36, 48), (Hero.Club, Hero.Sword, Hero.Polearm, Hero.Shield, Hero.Unarmed));

        // The mail prefab is added without a copy, and is expected to raise encumbrance from 1 to
        // 2 at endurance 8.
        Hero.endurance = 8;
        Assert.Equal(1, Hero.calculateEncumberance());
        Hero.inventory.Add(Prefab<Armor>("кольчуга"));
        Assert.Equal(2, Hero.calculateEncumberance());
        // This changes the spear prefab's skill. A FLAIL weapon is expected to make
        // getAttackSkillBonus give the Unarmed skill.
        Hero.equippedWeapon = Prefab<Weapon>("копьё");
        Hero.equippedWeapon.skill = WEAPON_TYPE.FLAIL;
        Assert.Equal(Hero.Unarmed, CombatSimulator.getAttackSkillBonus(Hero));
    }
}
