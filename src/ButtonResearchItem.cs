/*
 * One row of the research list, bound to a Research through target by Researchs.Refresh. Each
 * frame it redraws the icon, name, progress, colour and price. Its buy handler spends the price
 * and moves the research from New to Started, after which Research.OnTick advances it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonResearchItem : MonoBehaviour 
{
	public Researchs.Research target;

	public Image gfx_image;
	public Text txt_name;
	public Slider sl_progress;

	public Button btn_buy;
	public PanelResources p_price;
	public Image progressbar_fill;

	void Update () 
	{
		if (target == null)
			return;

		gfx_image.sprite = Researchs.instance.icons[target.id];
		txt_name.text = target.name;

		if (sl_progress != null)
		{
			sl_progress.value = target.progress;
			sl_progress.gameObject.SetActive(target.state == Researchs.State.Started);
			float pe = 0f;

			if (target.price_production > 0f)
				pe += Game.production;

			if (target.price_enginery > 0f)
				pe += Game.enginery;

			if (target.price_science > 0f)
				pe += Game.science;

			// This is the same ratio Research.OnTick uses, but scaled by 0.3 instead of 0.05. For
			// example, a production stock of 100 against a production-only price of 100 gives 0.3,
			// a mostly red tint. A ratio of 0.5 or more makes the bar green.
			pe = pe * 0.3f / (target.price_production + target.price_enginery + target.price_science);

			progressbar_fill.color = new Color(1f - pe, pe, 0f, 1f);
		}

		// A research can be bought only while it is New, so a started or finished one shows its
		// button disabled.
		btn_buy.interactable = target.state == Researchs.State.New 
			&& Game.production >= target.price_production && Game.enginery >= target.price_enginery && Game.science >= target.price_science;

		p_price.RefreshAdd(target.price_population, target.price_production, target.price_enginery, target.price_science);
	}

	public void onBuy()
	{
		// The state guard stops a research from being paid for twice.
		if (target.state != Researchs.State.New) return;

		if (Game.production < target.price_production)
			return;

		if (Game.enginery < target.price_enginery)
			return;

		if (Game.science < target.price_science)
			return;

		Game.production -= target.price_production;
		Game.enginery -= target.price_enginery;
		Game.science -= target.price_science;

		Debug.Log("ButtonResearchItem.OnBuy");
		target.state = Researchs.State.Started;
	}
}
