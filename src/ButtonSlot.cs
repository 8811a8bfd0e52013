using UnityEngine;
using UnityEngine.UI;

public class ButtonSlot : MonoBehaviour 
{
	private int slot_id;

	private Text cachedText;
	private Image cachedImage;
	private Image cachedBack;

	static private int id_count = 0;

	private void Start()
	{
		cachedText = GetComponentInChildren<Text>();
		// Relies on child order: the first Image is the background, the second the icon.
		cachedBack = GetComponentsInChildren<Image>()[0];
		cachedImage = GetComponentsInChildren<Image>()[1];
		// Slot numbers come from creation order through a static counter, so slot buttons must be
		// created in the same order as a city's slots; the counter starts again with the next scene.
		slot_id = id_count;
		id_count ++;
	}

	private void OnDestroy()
	{
		id_count = 0;
	}

	public void Update()
	{
		if (cachedText == null)
			return;

		if (City.selected == null)
			return;
		
		// Assumes the selected city holds at least as many slots as there are slot buttons
		// (MAX_SLOTS is 16).
		cachedText.text = City.selected.slots[slot_id].name;
		cachedImage.sprite = Buildings.instance.icons[City.selected.slots[slot_id].id];

		cachedBack.color = Color.white;

		if (City.selected_slot == slot_id)
			cachedBack.color = new Color(0.9f, 1f, 0.8f, 1f);
	}

	public void onCLick()
	{
		City.selected_slot = slot_id;
		UIActions.instance.PanelShowCurrentSlot();
	}
}
