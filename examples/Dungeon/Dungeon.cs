/*
 * Build makes the whole scene before the first frame runs. It creates the item and goblin prefabs
 * under an inactive holder, then the hero, the map that lays them out, the canvas with log, menus
 * and hero-creation screen, and the camera. Prefabs stay inactive, and the hero is switched on
 * only once filled, so their Awake comes after their fields are set. Map's Start, which reads the
 * level and places everything, runs only on the first frame, so the map's fields can be filled
 * after AddComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneParts;

/// <summary>
/// The dungeon's scene, built in code as the scene file would build it, then played from the console
/// (see the README).
/// </summary>
public static class DungeonScene
{
    /// <summary>
    /// Parent of every prefab made here; Build sets it first, because Item and the goblin's Make
    /// read it.
    /// </summary>
    static Transform prefabs;

    public static void Main(string[] args)
    {
        Play(args, Build);
    }

    public static void Build()
    {
        prefabs = Prefabs();

        // Arm takes blunt, edge and point in that order, with -1 for a missing aspect. The sword
        // has edge 3, point 2 and no blunt, so getBestAspect picks EDGE: 3 beats -1, and 2 does
        // not beat 3.
        Weapon fists = Item<Weapon>("кулаки", 0f, w => Arm(w, "кулаков", WEAPON_TYPE.UNARMED, 1, -1, -1));
        Weapon club = Item<Weapon>("дубина", 3f, w => Arm(w, "дубины", WEAPON_TYPE.CLUB, 3, -1, -1));
        Weapon sword = Item<Weapon>("меч", 2f, w => Arm(w, "меча", WEAPON_TYPE.SWORD, -1, 3, 2));
        // The statement lambdas set what Arm does not cover: the spear is two-handed with attack
        // bonus 5, and the shield below gets defense bonus 15.
        Weapon spear = Item<Weapon>("копьё", 4f, w => { Arm(w, "копья", WEAPON_TYPE.POLEARM, 1, -1, 4); w.TwoHanded = true; w.AttackBonus = 5; });
        Weapon shield = Item<Weapon>("щит", 5f, w => { Arm(w, "щита", WEAPON_TYPE.SHIELD, 1, -1, -1); w.DefenseBonus = 15; });
        // Cover takes the material's blunt, edge and point defenses, then any number of struck
        // locations: four for the jacket, seven for the mail.
        Armor jacket = Item<Armor>("кожаная куртка", 4f, a => Cover(a, "кожа", 1, 2, 1, STRIKE_LOC.SHOULDER, STRIKE_LOC.UPPER_ARM, STRIKE_LOC.THORAX, STRIKE_LOC.ABDOMEN));
        Armor mail = Item<Armor>("кольчуга", 10f, a => Cover(a, "сталь", 2, 4, 3, STRIKE_LOC.NECK, STRIKE_LOC.SHOULDER, STRIKE_LOC.UPPER_ARM, STRIKE_LOC.THORAX, STRIKE_LOC.ABDOMEN, STRIKE_LOC.GROIN, STRIKE_LOC.HIP));
        // Heal lowers injuryLevel by 3, not below 0; the strength potion adds 1 to STR (see
        // Consumable.use).
        Consumable heal = Item<Consumable>("лечебное зелье", 1f, c => { c.effect = CONSUMABLE_EFFECT.HEAL; c.amount = 3; });
        Consumable strength = Item<Consumable>("зелье силы", 1f, c => { c.effect = CONSUMABLE_EFFECT.STR_INC; c.amount = 1; });

        // The goblin is a prefab under the inactive holder, so it gets no Awake itself. Map makes
        // a copy for each E in the level, each with DumbAI and 9 in all three stats.
        Unit goblin = Fighter(Make("Гоблин", prefabs), 9, club, fists);
        goblin.gameObject.AddComponent<DumbAI>();

        var heroObject = new GameObject("Герой");
        // The hero is built inactive and switched on only once weapons, armour, potion and
        // PlayerController are in place, so his components wake with all of them set.
        heroObject.SetActive(false);
        Unit hero = Fighter(heroObject, 8, sword, fists);
        hero.armor.Add(jacket);
        hero.inventory.Add(heal);
        heroObject.AddComponent<PlayerController>();
        heroObject.SetActive(true);

        // Map's Awake only records the instance and its Start reads level on the first frame, so
        // the fields set below arrive in time.
        Map map = new GameObject("Map").AddComponent<Map>();
        map.level = Asset("Level.txt");
        map.enemy = goblin;
        // This order is the level's digit code: a cell '0' holds the club, '3' the shield, '6' the
        // strength potion. This heal is the same prefab the hero carries.
        map.items = new Item[] { club, sword, spear, shield, mail, heal, strength };
        new GameObject("GameController").AddComponent<GameController>();

        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        BattleLog log = Ui("BattleLog", canvas).AddComponent<BattleLog>();
        log.text = Label("Журнал", canvas, "");
        Menu(canvas);
        Stats(canvas);

        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>().target = heroObject.transform;
    }

    /// <summary>
    /// Each item is made under the inactive holder with game_name as given; set then fills the
    /// fields of the concrete type.
    /// </summary>
    static T Item<T>(string name, float weight, Action<T> set) where T : Item, new()
    {
        T item = Make(name, prefabs).AddComponent<T>();
        item.game_name = name;
        item.weight = weight;
        set(item);
        return item;
    }

    static void Arm(Weapon w, string genitive, WEAPON_TYPE skill, int blunt, int edge, int point)
    {
        w.game_name_genitive = genitive;
        w.skill = skill;
        w.Blunt = blunt;
        w.Edge = edge;
        w.Point = point;
    }

    static void Cover(Armor a, string material, int blunt, int edge, int point, params STRIKE_LOC[] coverage)
    {
        a.material = a.gameObject.AddComponent<ArmorMaterial>();
        a.material.game_name = material;
        a.material.bluntDef = blunt;
        a.material.edgeDef = edge;
        a.material.pointDef = point;
        a.coverage = new List<STRIKE_LOC>(coverage);
    }

    // A unit on an inactive object: its Awake waits until the fields are set.
    static Unit Fighter(GameObject body, int stats, Weapon weapon, Weapon unarmed)
    {
        // The sprite sits on a child named as the unit, so the console reports the unit's sprite
        // under that name.
        Make(body.name, body.transform).AddComponent<SpriteRenderer>();
        Unit unit = body.AddComponent<Unit>();
        unit.game_name = body.name;
        // The chained assignment gives STR, DEX and STA one value: 9 for the goblin, 8 for the
        // hero.
        unit.STR = unit.DEX = unit.STA = stats;
        unit.equippedWeapon = weapon;
        unit.unarmedWeapon = unarmed;
        return unit;
    }

    static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Panel(string name, Transform parent, string caption)
    {
        GameObject panel = Ui(name, parent);
        Label(name, panel.transform, caption);
        panel.SetActive(false);
        return panel;
    }

    static void Menu(Transform canvas)
    {
        GameMenu m = Ui("GameMenu", canvas).AddComponent<GameMenu>();
        Transform hud = m.transform;
        m.str = Label("Сил", hud, "");
        m.dex = Label("Лов", hud, "");
        m.sta = Label("Вын", hud, "");
        m.perc = Label("Вос", hud, "-");
        m.injuryLevel = Label("Ранения", hud, "");
        m.fatigueLevel = Label("Усталость", hud, "");
        m.encumberanceLevel = Label("Нагрузка", hud, "");
        m.Stealth = Label("Скрытность", hud, "-");
        m.Throwing = Label("Метание", hud, "-");
        m.Awareness = Label("Внимательность", hud, "-");
        m.Dodge = Label("Уклонение", hud, "");
        m.Bow = Label("Лук", hud, "-");
        m.Club = Label("Дубины", hud, "");
        m.Sword = Label("Мечи", hud, "");
        m.Polearm = Label("Древковое", hud, "");
        m.Shield = Label("Щиты", hud, "");
        m.Flail = Label("Цепы", hud, "-");
        m.Unarmed = Label("Рукопашный", hud, "");
        m.equippedWeapon = Label("Оружие", hud, "");
        m.offhandShield = Label("Левая рука", hud, "");

        m.attackAspect = Panel("Удар", canvas, "Чем бить?");
        // Only the aspect buttons are kept on the menu; the aim, defense and restart buttons are
        // reached only through their handlers.
        m.bluntAspect = Press("SelectBlunt", m.attackAspect.transform, "1 дробящий", m.SelectBlunt);
        m.edgeAspect = Press("SelectEdge", m.attackAspect.transform, "2 режущий", m.SelectEdge);
        m.pointAspect = Press("SelectPoint", m.attackAspect.transform, "3 колющий", m.SelectPoint);
        m.attackAim = Panel("Прицел", canvas, "Куда бить?");
        Press("SelectMid", m.attackAim.transform, "1 в корпус", m.SelectMid);
        Press("SelectHigh", m.attackAim.transform, "2 в голову", m.SelectHigh);
        Press("SelectLow", m.attackAim.transform, "3 по ногам", m.SelectLow);
        m.defense = Panel("Защита", canvas, "Тебя атакуют!");
        Press("SelectBlock", m.defense.transform, "1 блок", m.SelectBlock);
        Press("SelectDodge", m.defense.transform, "2 уклониться", m.SelectDodge);
        Press("SelectCounterAttack", m.defense.transform, "3 контратака", m.SelectCounterAttack);
        Press("SelectIgnore", m.defense.transform, "4 не защищаться", m.SelectIgnore);
        m.gameOver = Panel("Конец игры", canvas, "Ты погиб.");
        Press("Restart", m.gameOver.transform, "Заново", m.Restart);

        m.inventory = Panel("Инвентарь", canvas, "Инвентарь: W/S выбор, Space надеть/снять/выпить, G бросить, I закрыть");
        m.inventoryAnchor = Ui("Anchor", m.inventory.transform);
        m.buttonSize = 30f;
        m.buttonOffset = 5f;
        // The inventory row is a template under the prefab holder, so it stays inactive; it
        // carries three labels for m.item.
        GameObject row = Ui("Row", prefabs);
        row.AddComponent<Image>();
        row.AddComponent<Button>();
        Label("Предмет", row.transform, "");
        Label("Надето", row.transform, "(надето)");
        Label("Свойства", row.transform, "");
        m.item = row;
    }

    static void Stats(Transform canvas)
    {
        StatsScreen s = Ui("StatsScreen", canvas).AddComponent<StatsScreen>();
        s.screen = Ui("Создание героя", canvas);
        Transform at = s.screen.transform;
        s.statsPointsText = Label("Очки характеристик", at, "12");
        s.skillPointsText = Label("Очки навыков", at, "20");
        // Each Row names its buttons Inc and Dec plus the handler part, so the console clicks
        // IncStr or DecStr for strength.
        s.str = Row(at, "Сила", "Str", s.IncStr, s.DecStr);
        s.agility = Row(at, "Ловкость", "Agi", s.IncAgi, s.DecAgi);
        s.endurance = Row(at, "Выносливость", "End", s.IncEnd, s.DecEnd);
        s.sword = Row(at, "Меч", "Sword", s.IncSword, s.DecSword);
        s.shield = Row(at, "Щит", "Shield", s.IncShield, s.DecShield);
        s.polearm = Row(at, "Древковое оружие", "Polearm", s.IncPolearm, s.DecPolearm);
        s.unarmed = Row(at, "Рукопашный бой", "Unarmed", s.IncUnarmed, s.DecUnarmed);
        s.dodge = Row(at, "Уклонение от ударов", "Dodge", s.IncDodge, s.DecDodge);
        s.club = Row(at, "Дубина", "Club", s.IncClub, s.DecClub);
        Press("StartGameFFS", at, "Начать", s.StartGameFFS);
    }

    /// <summary>
    /// The value label and its two buttons are siblings directly under at; only the label is
    /// returned and stored on StatsScreen.
    /// </summary>
    static Text Row(Transform at, string label, string handler, Action inc, Action dec)
    {
        Text value = Label(label, at, "");
        Press("Inc" + handler, at, "+", inc);
        Press("Dec" + handler, at, "-", dec);
        return value;
    }
}
