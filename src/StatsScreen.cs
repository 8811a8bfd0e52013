/*
 * Drives the character creation screen. Reset puts the game into the menu state, refills the stat
 * and skill point pools and shows the screen. Each Inc and Dec button then moves points between a
 * pool and the player unit: stats trade one point for one, stepping only up to 18 or down to 6,
 * and skills trade five pool points for five bonus points. After every change the unit's
 * setStartingSkills is called, and Update copies the unit's values to the labels each frame.
 * StartGameFFS hides the screen and switches to the Movement phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsScreen : MonoBehaviour {
    public static StatsScreen instance;
    public GameObject screen;
    public Text agility;
    public Text str;
    public Text endurance;
    public Text sword;
    public Text shield;
    public Text polearm;
    public Text unarmed;
    public Text dodge;
    public Text club;
    public Text statsPointsText;
    public Text skillPointsText;
    public int maxSkillPoints = 20;
    public int maxStatPoints = 12;
    private int skillPoints;
    private int statPoints;

    void Awake() {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        // The game therefore starts in the InMenu state with this screen shown.
        Reset();
	}
	
	// Update is called once per frame
	void Update () {
        // Labels are refreshed every frame, so changes made by setStartingSkills appear without an
        // explicit refresh.
        UpdateSkills();
	}

    public static void Hide() {
        instance.screen.SetActive(false);
    }

    public static void Show() {
        instance.screen.SetActive(true);
    }

    /// <summary>
    /// Refills only the two pools; the unit's stats and bonuses keep whatever values they have.
    /// </summary>
    public static void Reset() {
        GameController.state = GAME_STATE.InMenu;
        instance.skillPoints = instance.maxSkillPoints;
        instance.statPoints = instance.maxStatPoints;
        instance.skillPointsText.text = instance.skillPoints.ToString();
        instance.statsPointsText.text = instance.statPoints.ToString();
        Show();
    }

    /// <summary>
    /// Looked up on each call, so the screen always edits the unit that PlayerController currently
    /// holds.
    /// </summary>
    Unit Player() {
        return PlayerController.self.unit;
    }

    void UpdateSkills() {
        agility.text = Player().DEX.ToString();
        str.text = Player().STR.ToString();
        endurance.text = Player().STA.ToString();
        sword.text = Player().Sword.ToString();
        shield.text = Player().Shield.ToString();
        polearm.text = Player().Polearm.ToString();
        unarmed.text = Player().Unarmed.ToString();
        dodge.text = Player().Dodge.ToString();
        club.text = Player().Club.ToString();
    }

    /// <summary>
    /// Entering Movement is what lets PlayerController start reading movement keys.
    /// </summary>
    public void StartGameFFS() {
        Hide();
        GameController.state = GAME_STATE.Movement;
    }

    // Stat Incs
    public void IncAgi() {
        // Needs a spare point and DEX below 18, and each step costs one point.
        if (statPoints > 0) {
            if (Player().DEX < 18) {
                Player().DEX += 1;
                statPoints -= 1;
                statsPointsText.text = statPoints.ToString();
                Player().setStartingSkills();
            }
        }
    }

    // Stat Decs
    public void DecAgi() {
        // Refunds a point even below the unit's starting value; for example, lowering DEX from 10
        // to 6 adds 4 points beyond maxStatPoints.
        if (Player().DEX > 6) {
            Player().DEX -= 1;
            statPoints += 1;
            statsPointsText.text = statPoints.ToString();
            Player().setStartingSkills();
        }
    }

    // Stat Incs
    public void IncStr() {
        if (statPoints > 0) {
            if (Player().STR < 18) {
                Player().STR += 1;
                statPoints -= 1;
                statsPointsText.text = statPoints.ToString();
                Player().setStartingSkills();
            }
        }
    }

    // Stat Decs
    public void DecStr() {
        if (Player().STR > 6) {
            Player().STR -= 1;
            statPoints += 1;
            statsPointsText.text = statPoints.ToString();
            Player().setStartingSkills();
        }
    }

    // Stat Incs
    public void IncEnd() {
        if (statPoints > 0) {
            if (Player().STA < 18) {
                Player().STA += 1;
                statPoints -= 1;
                statsPointsText.text = statPoints.ToString();
                Player().setStartingSkills();
            }
        }
    }

    // Stat Decs
    public void DecEnd() {
        if (Player().STA > 6) {
            Player().STA -= 1;
            statPoints += 1;
            statsPointsText.text = statPoints.ToString();
            Player().setStartingSkills();
        }
    }
    
    // Changing skills

    public void IncSword() {
        // Checks only that the pool is above zero; with the default 20 the pool goes 20, 15, 10,
        // 5, 0, allowing four raises in total across all skills.
        if (skillPoints > 0) {
            Player().SwordBonus += 5;
            skillPoints -= 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void DecSword() {
        // A bonus below 5 cannot be lowered, and each lowering returns 5 points to the pool.
        if (Player().SwordBonus >= 5) {
            Player().SwordBonus -= 5;
            skillPoints += 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void IncShield() {
        // Same five-point trade as IncSword, applied to the shield bonus.
        if (skillPoints > 0) {
            Player().ShieldBonus += 5;
            skillPoints -= 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void DecShield() {
        if (Player().ShieldBonus >= 5) {
            Player().ShieldBonus -= 5;
            skillPoints += 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void IncPolearm() {
        // Same five-point trade, applied to the polearm bonus.
        if (skillPoints > 0) {
            Player().PolearmBonus += 5;
            skillPoints -= 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void DecPolearm() {
        if (Player().PolearmBonus >= 5) {
            Player().PolearmBonus -= 5;
            skillPoints += 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void IncUnarmed() {
        // Same five-point trade, applied to the unarmed bonus.
        if (skillPoints > 0) {
            Player().UnarmedBonus += 5;
            skillPoints -= 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void DecUnarmed() {
        if (Player().UnarmedBonus >= 5) {
            Player().UnarmedBonus -= 5;
            skillPoints += 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void IncDodge() {
        // Same five-point trade, applied to the dodge bonus.
        if (skillPoints > 0) {
            Player().DodgeBonus += 5;
            skillPoints -= 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void DecDodge() {
        if (Player().DodgeBonus >= 5) {
            Player().DodgeBonus -= 5;
            skillPoints += 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void IncClub() {
        // Same five-point trade, applied to the club bonus.
        if (skillPoints > 0) {
            Player().ClubBonus += 5;
            skillPoints -= 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

    public void DecClub() {
        // As with the other skills, the refund needs at least 5 of club bonus.
        if (Player().ClubBonus >= 5) {
            Player().ClubBonus -= 5;
            skillPoints += 5;
            skillPointsText.text = skillPoints.ToString();
            Player().setStartingSkills();
        }
    }

}
