/*
 * Runs the in-game UI. Each frame it copies the player unit's attributes, skills, injury, fatigue,
 * load and equipment into text fields, and while the inventory is open it handles keyboard
 * navigation over rows built from the player's inventory. The Ask* methods hide all three combat
 * query panels through QueryTurnOff and then show one, while the button handlers pass the chosen
 * aspect, aim or defense to GameController. The inventory is rebuilt after every equip or drop,
 * and selectedItem serves both as a row index and as the item index passed to the unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {
    public static GameMenu me;
    public GameObject gameOver;
    public GameObject attackAspect;
    public Button bluntAspect;
    public Button edgeAspect;
    public Button pointAspect;
    public GameObject attackAim;
    public GameObject defense;
    public Text str;
    public Text dex;
    public Text sta;
    public Text perc;
    public Text injuryLevel;
    public Text fatigueLevel;
    public Text encumberanceLevel;
    public Text Stealth;
    public Text Throwing;
    public Text Awareness;
    public Text Dodge;
    public Text Bow;
    public Text Club;
    public Text Sword;
    public Text Polearm;
    public Text Shield;
    public Text Flail;
    public Text Unarmed;
    public Text equippedWeapon;
    public Text offhandShield;
    public GameObject inventory;
    public GameObject inventoryAnchor;
    public float buttonSize;
    public float buttonOffset;
    public Object item;

	private bool inventoryOpened = false;
	private Transform selectedButton;
	private int selectedItem;
	private int itemCount;

	void Awake() {
		me = this;
	}
	
	// Update is called once per frame
	void Update () {
	    UpdateStats();
		if (inventoryOpened)
			ManageInventory();
	}

	public static bool isInventoryOpened() {return me.inventoryOpened;}

	public static void GameOver() {
		me.gameOver.SetActive(true);
	}

	public void Restart() {
		gameOver.SetActive(false);
		GameController.Restart();
	}
	
	private void UpdateStats() {
		Unit player = PlayerController.self.unit;

		str.text = player.STR.ToString();
		dex.text = player.DEX.ToString();
		sta.text = player.STA.ToString();

		// Injury as a share of endurance, e.g. 3 of 12 shows "25%". The float cast keeps integer
		// division from truncating to 0.
		injuryLevel.text = ((float)player.injuryLevel / player.endurance * 100).ToString("0") + "%";
		// Fatigue and encumbrance are shown against a fixed scale of 6; for example, fatigue 3
		// shows "50.0%". Fatigue keeps one decimal place and encumbrance keeps none.
		fatigueLevel.text = (player.fatigueLevel / 6f * 100).ToString("0.0") + "%";
		encumberanceLevel.text = (player.encumberanceLevel / 6f * 100).ToString("0") + "%";

		Dodge.text = player.Dodge.ToString();
		Club.text = player.Club.ToString();
		Sword.text = player.Sword.ToString();
		Polearm.text = player.Polearm.ToString();
		Shield.text = player.Shield.ToString();
		Unarmed.text = player.Unarmed.ToString();

		// The offhand label is chosen in order: the unarmed weapon's name, then the main weapon's
		// name if it is two-handed, then the shield's name if one is equipped. A shield therefore
		// overrides both.
		equippedWeapon.text = player.equippedWeapon.game_name;
		offhandShield.text = player.unarmedWeapon.game_name;
		if (player.equippedWeapon.TwoHanded)
			offhandShield.text = equippedWeapon.text;
		if (player.offhandShield != null)
			offhandShield.text = player.offhandShield.game_name;
	}

	/// <summary>
	/// Re-enables all three aspect buttons because AskAttackAspect only ever disables them; without
	/// this reset, a button disabled for one weapon would stay disabled for the next.
	/// </summary>
	public static void QueryTurnOff() {
		me.attackAspect.SetActive(false);
		me.attackAim.SetActive(false);
		me.defense.SetActive(false);
		me.bluntAspect.interactable = true;
		me.edgeAspect.interactable = true;
		me.pointAspect.interactable = true;
	}

	public static void AskAttackAspect() {
		QueryTurnOff();
		me.attackAspect.SetActive(true);
		Weapon weapon = PlayerController.self.unit.equippedWeapon;
		// An aspect value of -1 means the weapon cannot strike that way, so its button is greyed
		// out; PlayerController applies the same test to the number keys.
		if (weapon.Blunt == -1) {
			me.bluntAspect.interactable = false;
		}
		if (weapon.Edge == -1) {
			me.edgeAspect.interactable = false; 
		}
		if (weapon.Point == -1) {
			me.pointAspect.interactable = false;
		}
	}

	public static void AskAttackAim() {
		QueryTurnOff();
		me.attackAim.SetActive(true);
	}

	public static void AskDefense() {
		QueryTurnOff();
		me.defense.SetActive(true);
	}

	public static void ToggleInventory() {
		if (me.inventoryOpened) {
			CloseInventory();
		} else {
			OpenInventory();
		}
	}

	public static void OpenInventory() {
		me.inventoryOpened = true;
		me.inventory.SetActive(true);
		me.LoadInventory();
	}

	public static  void CloseInventory() {
		me.inventoryOpened = false;
		me.inventory.SetActive(false);
	}

	
	public void ManageInventory() {
		if (Input.GetKeyDown(KeyCode.Escape))
			CloseInventory();

		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
			SelectPrevItem();
		}
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
			SelectNextItem();
		}
		if (Input.GetKeyDown(KeyCode.G)) {
			DropItem();
		}
		if (Input.GetKeyDown(KeyCode.Space)) {
			EquipItem();	
		}
	}

	private void ClearInventory() {
		itemCount = 0;
		foreach (Transform child in inventoryAnchor.transform) {
			Destroy(child.gameObject);
		}
		var anchorRect = inventoryAnchor.GetComponent<RectTransform>();
		anchorRect.sizeDelta = new Vector2(anchorRect.sizeDelta.x, 0);
	}

	/// <summary>
	/// Rebuilds every row and, given a previous index x, reselects it clamped to the last row. For
	/// example, dropping the last of 4 items with x = 3 leaves 3 rows and selects index 2. An empty
	/// list gives -1, which SelectButton ignores.
	/// </summary>
	private void LoadInventory(int x = -1) {
		ClearInventory();
		selectedItem = -1;
		foreach (Item i in PlayerController.self.unit.inventory) {
			AddItem(i);
		}
		if (x != -1) {
			if (x >= itemCount - 1) {
				selectedItem = itemCount - 1;
			} else {
				selectedItem = x;
			}
			// Destroy only removes the old rows at the end of the frame, so they are still
			// children here; waiting 0.1 s lets GetChild(x) in SelectButton find the new row
			// rather than a stale one.
			StartCoroutine(SelectTIMEOUT(selectedItem));
		}
	}

	/// <summary>
	/// Each row grows the anchor by buttonSize + buttonOffset and is placed at the new bottom. With
	/// size 30 and offset 5, the first row sits at y = -(35 - 30) = -5 and the second at -(70 - 30)
	/// = -40.
	/// </summary>
	private void AddItem(Item i) {
		itemCount++;
	    var row = Instantiate(item, inventoryAnchor.transform.position, inventoryAnchor.transform.rotation) as GameObject;
        var button = row.GetComponent<Button>();
	    var colors = button.colors;
	    colors.highlightedColor = new Color(0.902f, 0.576f, 0.902f);
	    button.colors = colors;
		var letters = i.game_name.ToCharArray();
		letters[0] = char.ToUpper(letters[0]);
        row.transform.GetChild(0).GetComponent<Text>().text = new string(letters);
		row.transform.GetChild(1).gameObject.SetActive(PlayerController.self.unit.isEquipped(i));
		string str = "Вес: " + i.weight;
		// Comparing GetType() matches only exactly Weapon or Armor, so a subclass of either gets
		// only the weight text.
		if (i.GetType() == typeof(Weapon)) {
			var w = i as Weapon;
			string handness = w.TwoHanded ? "Двуручное" : "Одноручное";
			string aspects = string.Empty;
			if (w.Blunt != -1)
				aspects += "Тупое+" + w.Blunt+" ";
			if (w.Edge != -1)
				aspects += "Режущее+" + w.Edge + " ";
			if (w.Point != -1)
				aspects += "Колющее+" + w.Point + " ";
			str += "    Точность: " + w.AttackBonus + "    Бонус к блоку: " + w.DefenseBonus + "    "+handness+"    [ "+aspects+"]";
		} else if (i.GetType() == typeof(Armor)) {
            str += "    Материал: " + (i as Armor).material.game_name;
		}
        row.transform.GetChild(2).GetComponent<Text>().text = str;
		row.transform.parent = inventoryAnchor.transform;
		var rowRect = row.GetComponent<RectTransform>();
		var anchorRect = inventoryAnchor.GetComponent<RectTransform>();
		anchorRect.sizeDelta = new Vector2(anchorRect.sizeDelta.x, anchorRect.sizeDelta.y + buttonSize + buttonOffset);
		rowRect.localPosition = new Vector2(10, -(anchorRect.sizeDelta.y - buttonSize));
		rowRect.offsetMin = new Vector2(5, rowRect.offsetMin.y);
		rowRect.offsetMax = new Vector2(-5, rowRect.offsetMax.y);
	}

	/// <summary>
	/// Clamps at the last row. From -1 (no selection), the first press selects 0, and with no rows
	/// the index stays at -1.
	/// </summary>
	private void SelectNextItem() {
		if (selectedItem + 1 >= itemCount - 1) {
			selectedItem = itemCount - 1;
		} else {
			selectedItem++;
		}
		SelectButton(selectedItem);
	}

	private void SelectPrevItem() {
		if (selectedItem - 1 < 0) {
			selectedItem = 0;
		} else {
			selectedItem--;
		}
		SelectButton(selectedItem);
	}

	IEnumerator SelectTIMEOUT(int x) {
		yield return new WaitForSeconds(.1f);
		SelectButton(x);
	}

	/// <summary>
	/// Highlights a row by tinting its disabled and highlighted colours after resetting every row's
	/// disabledColor to white. An out-of-range x leaves selectedButton null, which stops EquipItem
	/// and DropItem from acting.
	/// </summary>
	private void SelectButton(int x) {
		DeselectButtons();
		if (x < 0 || x >= inventoryAnchor.transform.childCount)
			return;
		selectedButton = inventoryAnchor.transform.GetChild(x);
	    var button = inventoryAnchor.transform.GetChild(x).GetComponent<Button>();
	    var colors = button.colors;
	    colors.disabledColor = new Color(0.902f, 0.576f, 0.902f);
	    colors.highlightedColor = new Color(0.902f, 0.576f, 0.902f);
	    button.colors = colors;
	}

	private void DeselectButtons() {
		selectedButton = null;
		foreach (Transform child in inventoryAnchor.transform) {
            var button = child.GetComponent<Button>();
            var colors = button.colors;
            colors.disabledColor = Color.white;
            button.colors = colors;
        }
	}

	private void EquipItem() {
		// A non-null selectedButton means SelectButton accepted selectedItem as a valid row index.
		if (selectedButton != null) {
			PlayerController.self.unit.EquipItem(selectedItem);
			LoadInventory(selectedItem);
		}
	}

	private void DropItem() {
		if (selectedButton != null) {
			PlayerController.self.unit.DropItem(selectedItem, false);
			LoadInventory(selectedItem);
		}
	}

	public void SelectBlunt() { GameController.SetAttackAspect(ASPECT.BLUNT); }
	public void SelectPoint() { GameController.SetAttackAspect(ASPECT.POINT); }
	public void SelectEdge() { GameController.SetAttackAspect(ASPECT.EDGE); }

	public void SelectMid() { GameController.SetAttackAim(AIMZONE.MID); }
	public void SelectHigh() { GameController.SetAttackAim(AIMZONE.HIGH); }
	public void SelectLow() { GameController.SetAttackAim(AIMZONE.LOW); }

	public void SelectDodge() { GameController.SetDefense(DEFENSETYPE.DODGE); }
	public void SelectBlock() { GameController.SetDefense(DEFENSETYPE.BLOCK); }
	public void SelectCounterAttack() { GameController.SetDefense(DEFENSETYPE.COUNTERSTRIKE); }
	public void SelectIgnore() { GameController.SetDefense(DEFENSETYPE.IGNORE); }
}
