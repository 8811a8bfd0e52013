/*
 * Tests for the dungeon game that play its example scene through the console commands of Scene and
 * check what is printed along with the static game state (GameController.state, Map.map.units,
 * CombatSimulator's last exchange). Play starts a new session and leaves the menu, and can clear
 * the map of enemies. Put moves a unit by writing its fields directly. AttackUntil repeats an
 * attack until the random exchange gives a wanted result. Each test starts its own session with
 * seed 1, so none depends on another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon's jobs, played through its example scene. The hero starts on (8, 4) facing West (x+1);
/// the goblins start on (13, 4), in sight, and on (3, 8), behind him.
/// </summary>
public partial class DungeonTests
{
    /// <summary>
    /// A property, so it reads PlayerController.self again on every use; after a restart it gives
    /// the new hero.
    /// </summary>
    static Unit Hero { get { return PlayerController.self.unit; } }
    /// <summary>
    /// The first non-player unit in Map.map.units. A test that kills one goblin gets the other one
    /// here. First throws when no enemy is left.
    /// </summary>
    static Unit Goblin { get { return Map.map.units.First(u => !u.isPlayer()); } }

    static void Play(bool alone = false)
    {
        // Seed 1 from Scene.Start, so the random rolls repeat from run to run.
        Scene.Start(DungeonScene.Build);
        // This leaves the character menu; afterwards the state is Movement.
        Scene.Do("click StartGameFFS");
        // ToList walks a copy, so KillUnit can change Map.map.units during the loop.
        if (alone)
            foreach (Unit u in Map.map.units.Where(u => !u.isPlayer()).ToList())
                Map.KillUnit(u);
    }

    /// <summary>
    /// Writes only the coordinates and facing and applies no map rules. A test that needs sight
    /// recomputed calls Map.CalculateVisibility itself.
    /// </summary>
    static void Put(Unit u, int x, int y, DIRECTION facing = DIRECTION.West)
    {
        u.x = x;
        u.y = y;
        u.direction = facing;
    }

    // The hero attacks the goblin in front of him until the exchange gives the result.
    static bool AttackUntil(TR result)
    {
        // Up to 300 tries. Injuries, fatigue and falls are reset each time, so an earlier exchange
        // can't change the odds of the next one.
        for (int i = 0; i < 300; i++)
        {
            Hero.injuryLevel = Goblin.injuryLevel = 0;
            Hero.fatigueLevel = Goblin.fatigueLevel = 0f;
            Goblin.fellDown = Goblin.unconscious = false;
            // UnitAttacks opens the queries. The three calls after it answer aspect, aim and
            // defense in that order, and the exchange's result is read only after the defense.
            GameController.UnitAttacks(Hero, Goblin);
            GameController.SetAttackAspect(ASPECT.EDGE);
            GameController.SetAttackAim(AIMZONE.MID);
            GameController.SetDefense(DEFENSETYPE.DODGE);
            if (CombatSimulator.lastResult == result)
                return true;
        }
        // False when 300 tries never gave the result.
        return false;
    }

    [Fact]
    public void CharacterCreationKeepsStatsAndSkillsInTheirPools()
    {
        string screen = Scene.Start(DungeonScene.Build);
        // The pool starts at 12 stat points.
        Assert.Contains("Очки характеристик: 12", screen);
        Assert.Equal(GAME_STATE.InMenu, GameController.state);

        // One increment spends one point.
        Assert.Contains("Очки характеристик: 11", Scene.Do("click IncStr"));
        for (int i = 0; i < 12; i++)
            Scene.Do("click IncStr");
        // Thirteen increments from the starting 8 would give 21, and fourteen decrements from 18
        // would give 4. The asserts expect 18 and 6, so the clicks stop at the stat's bounds.
        Assert.Equal(18, Hero.STR);
        // Integer division: (18 + 18 + 8) / 3 = 14, and 14 * 4 = 56.
        Assert.Equal(((18 + 18 + 8) / 3) * 4, Hero.Club);
        for (int i = 0; i < 14; i++)
            Scene.Do("click DecStr");
        Assert.Equal(6, Hero.STR);

        for (int i = 0; i < 5; i++)
            Scene.Do("click IncSword");
        Assert.Equal(20, Hero.SwordBonus);
        Assert.Contains("Очки навыков: 5", Scene.Do("click DecSword"));
        // The base is (6 + 8 + 8) / 3 = 7, times 3 gives 21; the 15 that is left of the bonus
        // makes 36.
        Assert.Equal(((6 + 8 + 8) / 3) * 3 + 15, Hero.Sword);

        Scene.Do("click StartGameFFS");
        Assert.Equal(GAME_STATE.Movement, GameController.state);
        // Once the game starts, the creation buttons are gone from the screen.
        Assert.Contains("? no button IncStr", Scene.Do("click IncStr"));
    }

    [Fact]
    public void HeroStepsTurnsSidestepsAndWaitsWithTheCamera()
    {
        Play(alone: true);
        // Facing West moves along x+1, so W steps from (8, 4) to (9, 4) and S steps back.
        Assert.Contains("sprite Герой: (9, 4)", Scene.Do("W"));
        Assert.Contains("sprite Герой: (8, 4)", Scene.Do("S"));
        Scene.Do("A");
        Assert.Equal(DIRECTION.NorthWest, Hero.direction);
        // D turns back from NorthWest to West, then Q sidesteps to y+1.
        Scene.Do("D", "Q");
        Assert.Equal((8, 5, DIRECTION.West), (Hero.x, Hero.y, Hero.direction));
        // Each E sidesteps one cell toward y-1: 5, then 4, then 3.
        Scene.Do("E", "E");
        Assert.Equal((8, 3), (Hero.x, Hero.y));
        Hero.fatigueLevel = 1f;
        Scene.Do("Z");
        // One wait (Z) takes the fatigue from 1 down to 0.2.
        Assert.Equal(0.2f, Hero.fatigueLevel, 3);
        Scene.Do("wait 2");
        // After two seconds the camera has caught up with the hero at (8, 3).
        Assert.Equal(8f, Camera.main.transform.position.x, 1);
        Assert.Equal(3f, Camera.main.transform.position.y, 1);
    }

    [Fact]
    public void MapStepsIntoWallsFloorAndUnits()
    {
        Play(alone: true);
        Put(Hero, 1, 1, DIRECTION.East);
        // Facing East, a step forward runs into the wall at x-1, so the hero stays on (1, 1).
        Map.MoveUnitForward(Hero, 1);
        Assert.Equal((1, 1), (Hero.x, Hero.y));
        Map.MoveUnitForward(Hero, -1);
        // A step back moves to x+1 and keeps the game in Movement.
        Assert.Equal((2, 1, GAME_STATE.Movement), (Hero.x, Hero.y, GameController.state));
        Assert.Equal(new Vector3(2, 1).ToString(), Hero.transform.position.ToString());

        // A new enemy made from the map's prefab is added by hand, so that stepping into it finds
        // a unit.
        Unit goblin = Object.Instantiate(Map.map.enemy);
        Map.map.units.Add(goblin);
        Put(goblin, 1, 1);
        // Stepping into a unit does not move the hero. It starts an attack against that unit,
        // which becomes the defender.
        Map.MoveUnitForward(Hero, 1);
        Assert.Equal((2, 1), (Hero.x, Hero.y));
        Assert.Equal(GAME_STATE.AttackAspectQuery, GameController.state);
        Assert.Same(goblin, GameController.defender);
    }

    [Fact]
    public void MapLinesRunFromTheFirstCellToTheLast()
    {
        // Both ends are included and the cells follow the order of the arguments. Going from (0,
        // 0) to (3, 1), y changes halfway.
        Assert.Equal("0,0 1,0 2,1 3,1", string.Join(" ", Map.GetPointsOnLine(0, 0, 3, 1).Select(p => p.x + "," + p.y)));
        Assert.Equal("3,1 2,1 1,0 0,0", string.Join(" ", Map.GetPointsOnLine(3, 1, 0, 0).Select(p => p.x + "," + p.y)));
        // A diagonal moves one cell along both axes on each step.
        Assert.Equal("2,2 1,3 0,4", string.Join(" ", Map.GetPointsOnLine(2, 2, 0, 4).Select(p => p.x + "," + p.y)));
    }

    [Fact]
    public void SightShowsWhatIsInFrontAndHidesWhatIsBehindOrBehindWalls()
    {
        string start = Scene.Start(DungeonScene.Build);
        Assert.Contains("sprite Гоблин: (13, 4)", start);
        // The goblin on (3, 8) is behind the hero, so only one goblin sprite is printed.
        Assert.Single(start.Split('\n'), l => l.StartsWith("sprite Гоблин"));

        Scene.Do("click StartGameFFS");
        // Four right turns take the hero from West to East, which puts the first goblin behind him
        // and the second in front.
        Scene.Do("D", "D", "D", "D");
        Assert.Equal(DIRECTION.East, Hero.direction);
        string turned = Scene.Do("show");
        Assert.DoesNotContain("(13, 4)", turned);
        Assert.Single(turned.Split('\n'), l => l.StartsWith("sprite Гоблин"));

        // The block of wall in the north-east stands between (9, 9) and (14, 5).
        Unit goblin = Goblin;
        Put(Hero, 9, 9, DIRECTION.South);
        Put(goblin, 14, 5);
        Map.CalculateVisibility();
        // An alpha of 0 means the renderer is hidden and 1 means it is shown.
        Assert.Equal(0f, goblin.GetComponentInChildren<SpriteRenderer>().color.a);
        Put(goblin, 9, 5);
        Map.CalculateVisibility();
        Assert.Equal(1f, goblin.GetComponentInChildren<SpriteRenderer>().color.a);
    }

    [Fact]
    public void AttackAsksAspectThenAimAndTellsTheExchange()
    {
        Play();
        Put(Goblin, 9, 4, DIRECTION.East);
        string asked = Scene.Do("W");
        Assert.Contains("Удар: Чем бить?", asked);
        // Blunt is not offered for this attack.
        Assert.Contains("? SelectBlunt is disabled", Scene.Do("click SelectBlunt"));
        // Alpha1 doesn't answer the aspect query; the state stays AttackAspectQuery.
        Scene.Do("Alpha1");
        Assert.Equal(GAME_STATE.AttackAspectQuery, GameController.state);
        Assert.Contains("Прицел: Куда бить?", Scene.Do("click SelectEdge"));
        // Alpha2 answers the aim query with HIGH and ends the exchange.
        string told = Scene.Do("Alpha2");
        Assert.Equal((ASPECT.EDGE, AIMZONE.HIGH), (CombatSimulator.lastAspect, CombatSimulator.lastAimZone));
        Assert.Contains("Журнал:", told);
        Assert.Contains("Герой ", told);
        Assert.NotEqual(GAME_STATE.AttackAimQuery, GameController.state);
    }

    [Fact]
    public void EnemiesCloseInThenAttackAndTheHeroDefends()
    {
        Play();
        // Only one goblin is left, so Goblin always names the same unit.
        Map.KillUnit(Map.map.units.Last());
        Put(Goblin, 12, 4, DIRECTION.East);
        Scene.Do("Z");
        // At a distance the goblin closes in by one cell each turn.
        Assert.Equal((11, 4), (Goblin.x, Goblin.y));
        Put(Goblin, 9, 4, DIRECTION.East);
        // Next to the hero, the goblin attacks instead, and the game asks the hero how to defend.
        string attacked = Scene.Do("Z");
        Assert.Contains("Гоблин пытается ударить тебя дубины", attacked);
        Assert.Contains("Защита: Тебя атакуют!", attacked);
        Scene.Do("click SelectDodge");
        Assert.Equal(DEFENSETYPE.DODGE, CombatSimulator.lastDefenseType);
        Assert.Same(Goblin, CombatSimulator.lastAttacker);
    }

    [Fact]
    public void OutOfTurnMovesFollowTheCombatTables()
    {
        Play();
        Map.KillUnit(Map.map.units.Last());
        Put(Goblin, 9, 4, DIRECTION.East);
        // The goblin has had its move; the hero's out-of-order attack leaves him his own.
        Goblin.lastMove = GameController.turn;
        GameController.MoveOutOfOrder(Hero);
        // The hero's attack happens out of order and then gives the turn back, so the state
        // returns to Movement.
        Scene.Do("W", "Alpha2", "Alpha1");
        Assert.Equal((Hero, GAME_STATE.Movement), (CombatSimulator.lastAttacker, GameController.state));
        Assert.True(AttackUntil(TR.DTA));
        // A DTA result gives the defender an out-of-order move.
        Assert.Equal((GAME_STATE.AiOutOfOrder, Goblin), (GameController.state, GameController.outOfOrder));
        // A short wait lets the goblin make that move, which is an attack on the hero.
        Assert.Contains("Защита: Тебя атакуют!", Scene.Do("wait 0.1"));
        Assert.Same(Goblin, GameController.attacker);
    }

    [Fact]
    public void InventoryEquipsUsesDropsAndPicksUp()
    {
        Play(alone: true);
        Hero.injuryLevel = 2;
        string opened = Scene.Do("I");
        Assert.Contains("Предмет: Лечебное зелье", opened);
        // S moves to the next inventory entry and Space uses it; the potion heals the injuries and
        // is used up.
        Scene.Do("S", "Space");
        Assert.Equal(0, Hero.injuryLevel);
        Assert.DoesNotContain(Hero.inventory, i => i is Consumable);

        // Space on the equipped sword swaps it for bare hands, and a second Space puts it back.
        Scene.Do("W", "Space");
        Assert.Same(Hero.unarmedWeapon, Hero.equippedWeapon);
        Scene.Do("Space");
        Assert.Equal("меч", Hero.equippedWeapon.game_name);
        Scene.Do("S", "Space");
        Assert.Empty(Hero.armor);
        int load = Hero.encumberanceLevel;
        // G drops the selected item onto the hero's tile.
        Assert.Contains("sprite кожаная куртка: (8, 4)", Scene.Do("G"));
        Assert.Single(Hero.inventory);
        Scene.Do("Escape");
        Assert.False(GameMenu.isInventoryOpened());

        Put(Hero, 3, 1);
        // F picks up what lies on (3, 1).
        Assert.Contains("щит", Scene.Do("F"));
        Scene.Do("I", "S", "Space", "I");
        Assert.Equal(WEAPON_TYPE.SHIELD, Hero.offhandShield.skill);
        Assert.Contains("Левая рука: щит", Scene.Do("show"));
        // The shield adds at least as much load as the dropped jacket took away.
        Assert.True(Hero.encumberanceLevel >= load);
    }

    [Fact]
    public void HudShowsStatsPercentagesSkillsAndWeapons()
    {
        Play(alone: true);
        Hero.injuryLevel = 2;
        Hero.fatigueLevel = 3f;
        // The wait runs a frame, so the HUD shows the changed injury and fatigue before it is
        // printed.
        string hud = Scene.Do("wait 0.1", "show");
        foreach (string line in new[] { "Сил: 8", "Ранения: 25%", "Усталость: 50.0%", "Нагрузка: 17%", "Уклонение: 40", "Мечи: 24", "Оружие: меч", "Левая рука: кулаки" })
            Assert.Contains(line, hud);
    }

    [Fact]
    public void HeroDeathShowsGameOverAndRestartLaysTheLevelOutAgain()
    {
        Play();
        Unit first = Goblin;
        Map.KillUnit(first);
        Hero.injuryLevel = 20;
        // An injury level of 20 kills the hero; the game-over screen appears on the next frame.
        Hero.checkShock();
        Assert.Contains("Конец игры: Ты погиб.", Scene.Do("wait 0.1"));
        Assert.Equal(GAME_STATE.InMenu, GameController.state);
        // While the game-over menu is shown, movement keys have no effect.
        Scene.Do("W");
        Assert.Equal((8, 4), (Hero.x, Hero.y));

        string again = Scene.Do("click Restart");
        Assert.Contains("Очки характеристик", again);
        Assert.Equal((8, 4, 0), (Hero.x, Hero.y, Hero.injuryLevel));
        // A restart rebuilds the level: the hero, both goblins and the loot on its seven tiles.
        Assert.Equal(new[] { "Герой", "Гоблин", "Гоблин" }, Map.map.units.Select(u => u.game_name));
        Assert.Equal(7, Map.LootOnTile(3, 1).Count + Map.LootOnTile(3, 6).Count + Map.LootOnTile(7, 1).Count
            + Map.LootOnTile(13, 1).Count + Map.LootOnTile(10, 2).Count + Map.LootOnTile(12, 2).Count + Map.LootOnTile(3, 3).Count);
        // Unity's == reports a destroyed object as null, and the restart destroyed the old goblin.
        Assert.True(first == null);
    }
}
