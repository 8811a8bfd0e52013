/*
 * A build-menu entry that extends PanelBuilding with a price row and a buy button. Buying spends
 * the global production, enginery and science stock, puts a fresh copy of the template into the
 * selected city's selected slot, and switches the UI to that slot's building panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuildItem : PanelBuilding 
{
	public Button btn_buy;
	public PanelResources p_price;

	public void onBuy()
	{
		if (Game.production < target.price_production)
			return;

		if (Game.enginery < target.price_enginery)
			return;

		if (Game.science < target.price_science)
			return;

		// Every check runs before any subtraction, so a refused purchase leaves the stock
		// untouched.
		if (City.selected == null || City.selected_slot < 0)
			return;

		Game.production -= target.price_production;
		Game.enginery -= target.price_enginery;
		Game.science -= target.price_science;

		City.selected.slots[City.selected_slot] = Buildings.Duplicate(target);
		// The slot is read here, before PanelCityShow runs, because PanelCityShow resets
		// selected_slot to -1.
		UIActions.instance.panel_building.Refresh(City.selected.slots[City.selected_slot]);
		UIActions.instance.PanelCityShow();
		UIActions.instance.panel_building.gameObject.SetActive(true);
	}

	protected override void Update()
	{
		base.Update();

		// Mirrors the checks in onBuy so the button is disabled exactly when a purchase would be
		// refused.
		btn_buy.interactable = Game.production >= target.price_production && Game.enginery >= target.price_enginery && Game.science >= target.price_science;
		p_price.RefreshAdd(target.price_population, target.price_production, target.price_enginery, target.price_science);
	}
}
