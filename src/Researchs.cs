/*
 * Loads research definitions from an XML text asset and keeps their state. As a Game listener, it
 * advances every started research once per game tick. Refresh rebuilds the research list with a
 * button for each unfinished research whose prerequisite is finished or that has none. When a
 * research finishes, both this list and the current slot panel are refreshed, so newly unlocked
 * researches and buildings appear.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class Researchs : MonoBehaviour 
{
	public class Research
	{
		public string name;
		public int mode;
		public int id;

		public float price_population;
		public float price_science;
		public float price_enginery;
		public float price_production;

		public State state;
		public float progress;
		public int research;

		public void OnTick()
		{
			if (state == State.Started)
			{
				float pe = 0f;

				if (price_production > 0f)
					pe += Game.production;

				if (price_enginery > 0f)
					pe += Game.enginery;

				if (price_science > 0f)
					pe += Game.science;

				// Speed depends on the current stock of the priced resources, which is not spent.
				// For example, a production-only price of 100 with a stock of 40 adds 0.02 per
				// tick, or about 50 ticks if the stock holds.
				progress += pe * 0.05f / (price_production + price_enginery + price_science);

				if (progress >= 1f) 
				{
					state = State.Finished;

					// PanelShowCurrentSlot does nothing unless a city and slot are selected.
					UIActions.instance.PanelShowCurrentSlot();
					Researchs.instance.Refresh();
				}
			}
		}
	}

	public enum State
	{
		New,
		Started,
		Finished
	}

	public TextAsset asset;
	public Sprite[] icons;
	public List<Research> researchs;
	public static Researchs instance;

	public ButtonResearchItem button_research_instance;
	public RectTransform list_content;
	int selectd_mode = 0;

	/// <summary>
	/// Receives the Tick message that Game sends to its listeners.
	/// </summary>
	private void Tick()
	{
		foreach (Research r in researchs)
			r.OnTick();
	}

	void Start () 
	{
		instance = this;
		Game.AddListener(gameObject);

		TextReader tr = new StringReader(asset.text);
		XmlTextReader reader = new XmlTextReader(tr);
		Research research = new Research();
		research.state = State.New;
		researchs = new List<Research>();

		string nodename;

		Debug.Log("Researchs.Start");

		// The research element closes a record and must come last. The id is taken from the XML
		// rather than counted, while prerequisites are looked up as list positions.
		while (reader.Read())
		{
			nodename = reader.Name;
			if (nodename == "name") research.name = reader.ReadElementContentAsString();
			if (nodename == "id") research.id = reader.ReadElementContentAsInt();
			if (nodename == "mode") research.mode = reader.ReadElementContentAsInt();

			if (nodename == "population") research.price_population = reader.ReadElementContentAsFloat();
			if (nodename == "production") research.price_production = reader.ReadElementContentAsFloat();
			if (nodename == "enginery") research.price_enginery = reader.ReadElementContentAsFloat();
			if (nodename == "science") research.price_science = reader.ReadElementContentAsFloat();
			if (nodename == "research")
			{
				research.research = reader.ReadElementContentAsInt();

				researchs.Add(research);
				research = new Research();
				research.state = State.New;
			}
		}
	}

	public void Refresh()
	{
		ButtonResearchItem[] btns = list_content.GetComponentsInChildren<ButtonResearchItem>();
		if (btns != null)
		{
			foreach (ButtonResearchItem btn in btns)
				Destroy(btn.gameObject);
		}

		int count = 0;

		foreach (Research  r in instance.researchs)
			if (r.state != State.Finished)
				if (r.research < 0 || instance.researchs[r.research].state == State.Finished) 
			{
					ButtonResearchItem btn = Instantiate(button_research_instance);
					btn.target = r;

					RectTransform rt = btn.GetComponent<RectTransform>();
					rt.SetParent(list_content, false);
					rt.anchoredPosition = new Vector2(0, -count * 75);
					count ++;
			}

		// The content height is 75 units per row shown.
		list_content.sizeDelta = new Vector2(list_content.localScale.x, count * 75);
	}

	public void setMode (int value)
	{
		selectd_mode = value;
		Refresh ();
	}
}
