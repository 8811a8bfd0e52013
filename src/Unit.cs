/*
 * Represents a combatant on the grid, holding position, facing, attributes, derived skills,
 * equipment and inventory. Awake clones the assigned items so the unit owns its copies, then lists
 * the equipped weapon, shield and armor in the inventory. Start then caps the attributes, derives
 * endurance and skills, and falls back to the unarmed weapon. Injury plus rounded-up fatigue forms
 * a penalty that, with encumbrance added, feeds the 3d6 stumble and fumble checks and the d6 shock
 * rolls against endurance. Moves go through Map and recompute visibility, and outcomes are
 * reported through BattleLog and GameController.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Unit : MonoBehaviour {

    public string game_name;
    public int x, y;
    public float moveSpeed;

    public DIRECTION direction;

    public Weapon equippedWeapon = null;
    public Weapon unarmedWeapon;
    public Weapon offhandShield;

    /// <summary>
    /// Start recomputes these from STR and DEX plus the matching Bonus field, so values set here in
    /// the inspector are overwritten.
    /// </summary>
    public int Dodge, Club, Sword, Polearm, Shield, Unarmed;
    public int DodgeBonus, ClubBonus, SwordBonus, PolearmBonus, ShieldBonus, UnarmedBonus;

    /// <summary>
    /// Set in setStartingSkills; it is the limit for death, fainting and kill rolls and the divisor
    /// for encumbrance.
    /// </summary>
    [HideInInspector]
    public int endurance;

    [HideInInspector]
    public int enduranceBonus;

    public List<Armor> armor = new List<Armor>();
    public List<Item> inventory = new List<Item>();

    public int STR = 8;
    public int STA = 8;
    public int DEX = 8;
    
    [HideInInspector]
    public int lastMove = -100;
    bool visible = true;

    /// <summary>
    /// fellDown is set by a failed stumble and cleared by SkipTurn on a conscious unit; unconscious
    /// is decided in checkShock.
    /// </summary>
    public bool unconscious = false, fellDown = false;
    /// <summary>
    /// Sum of wound strengths from getInjured, compared with endurance in checkShock.
    /// </summary>
    public int injuryLevel;
    public int encumberanceLevel;
    public float fatigueLevel;

    SpriteRenderer graphics;
    void Awake()
    {
        // Assumes the first child carries the SpriteRenderer that SetVisibility recolors.
        graphics = transform.GetChild(0).GetComponent<SpriteRenderer>();
        lastMove = -1;
        if (equippedWeapon != null)
        {
            // Cloning gives this unit its own weapon instead of the shared assigned object.
            equippedWeapon = Instantiate(equippedWeapon);
        }

        if (inventory.Count > 0)
            inventory = new List<Item>(inventory.Select(x => Instantiate(x)));
        // Armor is cloned before LoadItemsToInventory so the armor list and the inventory hold the
        // same instances, which isEquipped and UnequipItem compare by reference.
        if (armor.Count > 0)
            armor = new List<Armor>(armor.Select(x => Instantiate(x)));
        LoadItemsToInventory();
    }

    void Start()
    {
        setStartingSkills();
        // Runs after Awake, so the unarmed fallback is neither cloned nor added to the inventory.
        if(equippedWeapon == null){
            equippedWeapon = unarmedWeapon;
        }
    }
    public void SetVisibility(bool visible)
    {
        if (this.visible == visible)
            return;
        this.visible = visible;
        // Hiding sets alpha to 0 rather than disabling the renderer.
        if (visible)
            graphics.color = new Color(1f, 1f, 1f, 1f);
        else
            graphics.color = new Color(1f, 1f, 1f, 0f);
    }

    void LoadItemsToInventory()
    {
        if(equippedWeapon != null)
        {
            inventory.Add(equippedWeapon);
        }
        if (offhandShield != null)
        {
            inventory.Add(offhandShield);
        }
        foreach(Armor a in armor)
        {
            inventory.Add(a);
        }
    }

    public bool IsMe(Unit u)
    {
        return u == this;
    }

    public bool isPlayer()
    {
        return PlayerController.self.unit == this;
    }

    public bool isMoved()
    {
        return lastMove == GameController.turn;
    }
    public bool isEquipped(Item x)
    {
        // For a non-armor item the cast gives null, so only the weapon and shield checks can
        // match.
        return equippedWeapon == x || offhandShield == x || armor.Contains(x as Armor);
    }

    #region inventory and armor
    public void PickUpItems(){
        foreach(Loot loot in Map.LootOnTile(x, y)){
            Item copy = Instantiate(loot.item);
            // Inserting at index 0 shifts the indices that DropItem(int) and EquipItem(int) use.
            inventory.Insert(0, copy);
            BattleLog.Log("Подобрал "+copy.game_name+".", "green");
            Map.DeleteLoot(loot);
        }
    }
    public void DropItem(int x, bool inFront = false){
        Item item = FindItem(x);
        DropItem(item, inFront);
    }
    public void DropItem(Item item, bool inFront = false){
        // Unequipping first keeps the unit from still wielding or wearing the dropped item.
        UnequipItem(item);
        inventory.Remove(item);
        if(inFront)
        {
            // Facing West adds 1 to x, East subtracts 1, North adds 1 to y and South subtracts 1,
            // and diagonals combine both: a unit at (5,5) facing NorthEast drops the loot on
            // (4,6).
            int _x = this.x, _y = this.y;
            if(direction == DIRECTION.West)
                _x++;
            if (direction == DIRECTION.SouthWest)
            {
                _x++;
                _y--;
            }
            if (direction == DIRECTION.South)
                _y--;

            if (direction == DIRECTION.SouthEast)
            {
                _y--;
                _x--;
            }
            if (direction == DIRECTION.East)
                _x--;
            if (direction == DIRECTION.NorthEast)
            {
                _x--;
                _y++;
            }
            if (direction == DIRECTION.North)
                _y++;
            if (direction == DIRECTION.NorthWest)
            {
                _x++;
                _y++;
            }

            Map.CreateLoot(item, _x, _y);
        }
        else
            Map.CreateLoot(item, this.x, this.y);
    }
    public void EquipItem(int x){
        Item toEquip = FindItem(x);
        // Selecting an item that is already equipped unequips it instead.
        if(isEquipped(toEquip)){
            UnequipItem(toEquip);
            return;
        }
        // The type comparison is exact, so a subclass of Weapon, Armor or Consumable matches no
        // branch and nothing happens.
        if(toEquip.GetType() == typeof(Weapon))
        {
            if ((toEquip as Weapon).skill == WEAPON_TYPE.SHIELD)
            {
                offhandShield = toEquip as Weapon;
                // A shield also fills the main hand when that hand is unarmed or holds a
                // two-handed weapon, replacing the two-hander.
                if (equippedWeapon.TwoHanded || equippedWeapon == unarmedWeapon)
                    equippedWeapon = toEquip as Weapon;
            }
            else
            {
                equippedWeapon = toEquip as Weapon;
                // A two-handed weapon clears the shield slot; the shield stays in the inventory.
                if (equippedWeapon.TwoHanded)
                    offhandShield = null;
            }
        }
        else if(toEquip.GetType() == typeof(Armor))
        {
            // Armor is appended with no check on what is already worn.
            armor.Add(toEquip as Armor);
        }
        else if(toEquip.GetType() == typeof(Consumable))
        {
            (toEquip as Consumable).use(this);
            inventory.Remove(toEquip);
        }
    }
    void UnequipItem(Item item)
    {
        if (item == equippedWeapon)
            equippedWeapon = unarmedWeapon;
        if (item == offhandShield)
            offhandShield = null;
        if (armor.Contains(item as Armor))
            armor.Remove(item as Armor);
    }
    Item FindItem(int x){
        // ElementAtOrDefault returns null for an out-of-range index instead of throwing.
        return inventory.ElementAtOrDefault(x);
    }
    #endregion
    #region Combat Moves

    public void StepForward(int m=1) {
        Map.MoveUnitForward(this, m);
        // Visibility is recomputed after the move.
        Map.CalculateVisibility();
    }
    public void SkipTurn() {
        // An unconscious unit only re-rolls shock; a conscious one recovers 0.5 fatigue and stands
        // up if it had fallen. Either way the turn is reported as taken.
        if (unconscious)
        {
            checkShock();
        }else{
            fatigueLevel -= 0.5f;
            if (fellDown)
            {
                fellDown = false;
                BattleLog.Log(game_name + " встал.", "green");
            }
        }
        GameController.UnitMoves(this);
    }
    public void RotateLeft(int power=1) {
        RotateLeft45();
        Map.CalculateVisibility();
    }
    public void RotateRight(int power=1) {
        RotateRight45();
        Map.CalculateVisibility();
    }

    public void getInjured(int strength)
    {
        // Injury accumulates before the log message, which exists only for strengths 1 to 5, so
        // the shock check sees the new total.
        injuryLevel += strength;
        switch(strength)
        {
            case 1:
                BattleLog.Log("Рана почти не заметна.", "red");
                break;
            case 2:
                BattleLog.Log("Обычное боевое ранение, до свадьбы заживет", "red");
                break;
            case 3:
                BattleLog.Log("Эта рана серьезно усложняет бой.", "red");
                break;
            case 4:
                BattleLog.Log("Обычно после таких ранений не выживают.", "red");
                break;
            case 5:
                BattleLog.Log("После такого удара обычный человек уже не встанет.", "red");
                break;
        }
        this.checkShock();
    }

    public void stumble(Unit attacker)
    {
        if (unconscious)
            return;
        BattleLog.Log(game_name + " пытается устоять на ногах. ", "orange");
        // 3d6 gives 3 to 18: with DEX 12, a penalty of 2 and a roll of 11, the total is 13, above
        // 12, so the unit falls.
        int roll = Chance.rolld6() + Chance.rolld6() + Chance.rolld6();
        if (roll + getPhysicalPenalty() > DEX)
        {
            BattleLog.Log(game_name + " падает на землю!", "orange", false);
            // Falling lets the attacker act out of turn order.
            GameController.MoveOutOfOrder(attacker);
            fellDown = true;
        }
    }

    public void fumble()
    {
        if (equippedWeapon == unarmedWeapon || unconscious)
            return;
        string message = game_name + " пытается удержать свое оружие.";
        int roll = Chance.rolld6() + Chance.rolld6() + Chance.rolld6();
        // A two-handed grip lowers the roll by 3, making a drop less likely.
        if (equippedWeapon.TwoHanded)
            roll -= 3;
        if (roll + getPhysicalPenalty() > DEX)
        {
            message += "Его " + equippedWeapon.game_name + " падает на землю.";
            // A rolld100 above 50 means 51 to 100, so the weapon lands in front or underfoot with
            // equal odds.
            DropItem(equippedWeapon, Chance.rolld100() > 50);
        }
        BattleLog.Log(message, "orange");
    }

    public void checkShock()
    {
        // Death is checked before the player test, so the player can die but never faints here.
        if (injuryLevel > endurance)
        {
            BattleLog.Log(game_name + " умер от полученных ранений.", "red");
            this.DIE();
            return;
        }
        if (PlayerController.self.unit == this)
            return;
        int cumulate = 0;
        // One d6 per penalty point: injury 3 and fatigue 0.5 give a penalty of 4, so 4d6 is rolled
        // against endurance; a penalty of 0 sums to 0.
        for (int i = 0; i < getUniversalPenalty(); i++)
            cumulate += Chance.rolld6();
        if (cumulate > endurance)
        {
            if(!unconscious)
                BattleLog.Log(game_name + " теряет сознание!", "magenta");
            unconscious = true;
        }
        else
        {
            // Each call rolls afresh, which is how an unconscious unit wakes on a later SkipTurn.
            if(unconscious)
                BattleLog.Log(game_name + " очнулся.", "green");
            unconscious = false;
        }
    }

    public void killRoll(int strength)
    {
        int cumulate = 0;
        // Rolls strength d6: strength 3 gives 3 to 18, which kills an endurance-8 unit on 9 or
        // more.
        for (int i = 0; i < strength; i++)
            cumulate += Chance.rolld6();
        if (cumulate > endurance)
        {
            BattleLog.Log(game_name + " умирает от нанесенного удара.", "red");
            this.DIE();
        }
    }

    public void DIE()
    {
        Map.KillUnit(this);
    }

    public int getUniversalPenalty()
    {
        // Fatigue rounds up: injury 2 and fatigue 0.5 give a penalty of 3.
        return injuryLevel + Mathf.CeilToInt(fatigueLevel);
    }
    public int getPhysicalPenalty()
    {
        // Recomputed on each call so the penalty follows the current inventory weight.
        calculateEncumberance();
        return getUniversalPenalty() + encumberanceLevel;
    }

    public int calculateEncumberance()
    {
        float total = 0;
        foreach(Item x in inventory)
        {
            total += x.weight;
        }
        total /= 2;
        // The inventory includes equipped items: weights totaling 16 halve to 8, and 8 divided by
        // endurance 8 gives level 1; a total of 17 gives 8.5 / 8, which rounds up to 2.
        encumberanceLevel = Mathf.CeilToInt(total / endurance);
        return encumberanceLevel;
    }
    #region Movements and facing
    void RotateRight45(){
        // Steps forward through the DIRECTION order, wrapping from NorthWest to West.
        if(direction == DIRECTION.NorthWest)
            direction = DIRECTION.West;
        else
            direction = (DIRECTION)((byte)direction + 1);
    }

    void RotateLeft45(){
        // Steps back through the order; the West check wraps to NorthWest instead of casting below
        // zero.
        if(direction == DIRECTION.West)
            direction = DIRECTION.NorthWest;
        else
            direction = (DIRECTION)((byte)direction - 1);
    }
    #endregion
    #endregion
    #region Skills

    public void tryWeaponSkillLvlup()
    {
        // Only rolls of 1 to 20 continue, a 20% chance.
        if (Chance.rolld100() > 20)
            return;
        // A first roll above 50 is replaced, and that result is replaced again if it is above 30,
        // which favors low values. The skill rises only if the final roll beats it: Sword 40 and a
        // final roll of 45 give 41, and a skill of 100 never rises.
        var temp = Chance.rolld100();
        if (temp > 50)
            temp = Chance.rolld100();
        if (temp > 30)
            temp = Chance.rolld100();
        // FLAIL, BOW and THROWING have no case, so those weapons never train a skill here.
        switch (equippedWeapon.skill)
        {
            case WEAPON_TYPE.SHIELD:
                if (temp > Shield)
                {
                    Shield++;
                    if (this == PlayerController.self.unit)
                        BattleLog.Log("Теперь ты лучше понимаешь как бить врагов щитом.", "green");
                }
                break;
            case WEAPON_TYPE.SWORD:
                if (temp > Sword)
                {
                    Sword++;
                    if (this == PlayerController.self.unit)
                        BattleLog.Log("Теперь ты лучше разбираешся в мечах.", "green");
                }
                break;
            case WEAPON_TYPE.POLEARM:
                if (temp > Polearm)
                {
                    Polearm++;
                    if (this == PlayerController.self.unit)
                        BattleLog.Log("Теперь ты лучше разбираешся в древковых оружиях.", "green");
                }
                break;
            case WEAPON_TYPE.UNARMED:
                if (temp > Unarmed)
                {
                    Unarmed++;
                    if (this == PlayerController.self.unit)
                        BattleLog.Log("Теперь ты лучше разбираешся в рукопашном бою.", "green");
                }
                break;
            case WEAPON_TYPE.CLUB:
                if (temp > Club)
                {
                    Club++;
                    if (this == PlayerController.self.unit)
                        BattleLog.Log("Теперь ты лучше разбираешся в дубинах.", "green");
                }
                break;
        }
    }

    public void tryShieldLvlup()
    {
        // Same 20% gate, then a single roll must exceed the current Shield value.
        if (Chance.rolld100() > 20)
            return;
        var temp = Chance.rolld100();
        if (temp > Shield)
        {
            Shield++;
            if (this == PlayerController.self.unit)
                BattleLog.Log("Ты стал лучше блокировать щитом.", "green");
        }
    }

    public void tryDodgeLvlup()
    {
        // Same rule as tryShieldLvlup, applied to Dodge.
        if (Chance.rolld100() > 20)
            return;
        var temp = Chance.rolld100();
        if (temp > Dodge)
        {
            Dodge++;
            if (this == PlayerController.self.unit)
                BattleLog.Log("Тебе стало легче уворачиваться.", "green");
        }
    }

    public void StrafeLeft()
    {
        // Two left turns face sideways for the step and two right turns restore the facing; the
        // private rotations skip visibility, so it is recomputed once the facing is back.
        RotateLeft45();
        RotateLeft45();
        StepForward();
        RotateRight45();
        RotateRight45();
        Map.CalculateVisibility();
    }
    public void StrafeRight()
    {
        RotateRight45();
        RotateRight45();
        StepForward();
        RotateLeft45();
        RotateLeft45();
        Map.CalculateVisibility();
    }
    public void setStartingSkills()
    {
        // Attributes are capped at 18 but have no floor.
        if (STR > 18)
            STR = 18;
        if (STA > 18)
            STA = 18;
        if (DEX > 18)
            DEX = 18;

        // Integer division: STR 8 and STA 8 give endurance 8. With the default 8s and no bonuses,
        // Dodge is 40, Club and Unarmed are 32, and Sword, Polearm and Shield are 24.
        endurance = (STR + STA + STA) / 3;
        Dodge = DEX * 5 + DodgeBonus;
        Club = ((STR + STR + DEX) / 3) * 4 + ClubBonus;
        // Division truncates before scaling: STR 10 and DEX 14 give (10+28)/3 = 12, and 12 times 3
        // is 36.
        Sword = ((STR + DEX + DEX) / 3) * 3 + SwordBonus;
        Polearm = ((STR + STR + DEX) / 3) * 3 + PolearmBonus;
        Shield = ((STR + DEX + DEX) / 3) * 3 + ShieldBonus;
        Unarmed = ((STR + DEX + DEX) / 3) * 4 + UnarmedBonus;
    }
    #endregion
}
