using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The dungeon level, its living units and the loot on its floor. The level is a text layout, row 0
/// at the top: '#' a wall, '@' the hero's start, 'E' an enemy, a digit the item of that index lying
/// there, anything else floor. x is the column and y counts rows up from the bottom, so that facing
/// West steps to x+1 and North to y+1, as in Unit.DropItem.
/// </summary>
public class Map : MonoBehaviour {

    public static Map map;
    public TextAsset level;
    public Unit enemy;
    public Item[] items;
    public List<Unit> units = new List<Unit>();

    // The level's rows from the bottom, so that rows[y][x] is the cell.
    string[] rows;
    List<Loot> loot = new List<Loot>();

    // Cell offsets in DIRECTION order: West, SouthWest, South, SouthEast, East, NorthEast, North, NorthWest.
    static int[] stepX = { 1, 1, 0, -1, -1, -1, 0, 1 };
    static int[] stepY = { 0, -1, -1, -1, 0, 1, 1, 1 };

    void Awake()
    {
        map = this;
    }

    void Start()
    {
        rows = level.text.Split('\n').Select(r => r.TrimEnd('\r')).Where(r => r.Length > 0).Reverse().ToArray();
        Restart();
    }

    /// <summary>
    /// Lays the level out as at the start: its enemies and loot anew, and the hero back on his
    /// cell, unhurt, rested and standing.
    /// </summary>
    public static void Restart()
    {
        foreach (Unit u in map.units)
            if (!u.isPlayer())
                Destroy(u.gameObject);
        foreach (Loot l in map.loot)
            Destroy(l.gameObject);
        map.units.Clear();
        map.loot.Clear();

        Unit hero = PlayerController.self.unit;
        hero.injuryLevel = 0;
        hero.fatigueLevel = 0f;
        hero.fellDown = false;
        hero.unconscious = false;
        map.units.Add(hero);
        for (int y = 0; y < map.rows.Length; y++)
            for (int x = 0; x < map.rows[y].Length; x++)
            {
                char cell = map.rows[y][x];
                if (cell == '@')
                    map.Place(hero, x, y);
                if (cell == 'E')
                {
                    Unit u = Instantiate(map.enemy);
                    map.Place(u, x, y);
                    map.units.Add(u);
                }
                if (char.IsDigit(cell))
                    CreateLoot(map.items[cell - '0'], x, y);
            }
        CalculateVisibility();
    }

    void Place(Unit unit, int x, int y)
    {
        unit.x = x;
        unit.y = y;
        unit.transform.position = new Vector3(x, y);
    }

    public static bool IsPassable(int x, int y)
    {
        return y >= 0 && y < map.rows.Length && x >= 0 && x < map.rows[y].Length && map.rows[y][x] != '#';
    }

    public static bool HasUnit(int x, int y)
    {
        return map.units.Exists(u => u.x == x && u.y == y);
    }

    /// <summary>
    /// m cells along the unit's facing (-1 backs away): a unit there is attacked, a floor cell is
    /// entered, a wall stops the move.
    /// </summary>
    public static void MoveUnitForward(Unit unit, int m)
    {
        int x = unit.x + stepX[(int)unit.direction] * m;
        int y = unit.y + stepY[(int)unit.direction] * m;
        Unit other = map.units.Find(u => u.x == x && u.y == y);
        if (other != null)
        {
            GameController.UnitAttacks(unit, other);
        }
        else if (IsPassable(x, y))
        {
            map.Place(unit, x, y);
            GameController.UnitMoves(unit);
        }
    }

    /// <summary>
    /// The cells of the line from the first cell to the last, both included.
    /// </summary>
    public static List<Point2d> GetPointsOnLine(int x0, int y0, int x1, int y1)
    {
        List<Point2d> points = new List<Point2d>();
        int dx = Mathf.Abs(x1 - x0), dy = -Mathf.Abs(y1 - y0);
        int sx = x0 < x1 ? 1 : -1, sy = y0 < y1 ? 1 : -1;
        int error = dx + dy;
        points.Add(new Point2d(x0, y0));
        while (x0 != x1 || y0 != y1)
        {
            int e2 = 2 * error;
            if (e2 >= dy)
            {
                error += dy;
                x0 += sx;
            }
            if (e2 <= dx)
            {
                error += dx;
                y0 += sy;
            }
            points.Add(new Point2d(x0, y0));
        }
        return points;
    }

    /// <summary>
    /// The hero sees a unit that is not behind his facing when no wall stands between them.
    /// </summary>
    public static void CalculateVisibility()
    {
        Unit hero = PlayerController.self.unit;
        int fx = stepX[(int)hero.direction], fy = stepY[(int)hero.direction];
        foreach (Unit u in map.units)
            if (u != hero)
                u.SetVisibility((u.x - hero.x) * fx + (u.y - hero.y) * fy >= 0
                    && GetPointsOnLine(hero.x, hero.y, u.x, u.y).All(p => IsPassable(p.x, p.y)));
    }

    public static void KillUnit(Unit unit)
    {
        map.units.Remove(unit);
        // The hero's object stays for a restart.
        if (unit.isPlayer())
            GameController.GameOver();
        else
            Destroy(unit.gameObject);
    }

    public static List<Loot> LootOnTile(int x, int y)
    {
        return map.loot.Where(l => l.x == x && l.y == y).ToList();
    }

    public static void CreateLoot(Item item, int x, int y)
    {
        GameObject lying = new GameObject(item.game_name);
        lying.transform.SetParent(map.transform, false);
        lying.transform.position = new Vector3(x, y);
        lying.AddComponent<SpriteRenderer>();
        Loot l = lying.AddComponent<Loot>();
        l.item = item;
        l.x = x;
        l.y = y;
        map.loot.Add(l);
    }

    public static void DeleteLoot(Loot l)
    {
        map.loot.Remove(l);
        Destroy(l.gameObject);
    }
}
