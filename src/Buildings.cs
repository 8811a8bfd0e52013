/*
 * Loads the building templates from an XML text asset into default_buildings when Start runs,
 * numbers them in the order they are read, and publishes itself through the static instance.
 * Cities and the build menu use Duplicate to take copies, so each slot has its own build_progress.
 * City.Tick calls Building.OnTick for each slot on every game tick. A building first advances its
 * construction, and once finished it adds its yields to the city population and to the global Game
 * totals. A template's id equals its position in default_buildings, and City and the icon lookups
 * index by it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class Buildings : MonoBehaviour 
{
	/// <summary>
	/// Next id handed out while parsing; each finished record takes it and then it is incremented.
	/// </summary>
	static int id_count = 0;

	public class Building
	{
		public string name;
		public string description;
		public int id;

		public float add_population;
		public float add_science;
		public float add_enginery;
		public float add_production;

		public float price_population;
		public float price_science;
		public float price_enginery;
		public float price_production;

		public float build_progress;
		public float probability;

		public int research;
		public int unique;

		public void OnTick(City sender)
		{
			if (build_progress < 1f)
			{
				// The construction rate grows with city population and falls with a weighted sum
				// of prices. For example, population 0, science price 1 and production price 2
				// give 50/50/(3+0+2) = 0.2 per tick, so it finishes in five ticks. If all three
				// prices are zero the float divisor is zero, and the building completes on its
				// first tick.
				build_progress += (sender.population + 50f) / 50f / (price_science * 3f + price_enginery * 2f + price_production);

				// The story hooks run only on the tick that crosses 1, because later ticks take
				// the yield branch. Story.onEvent also ignores ids it has already passed.
				if (build_progress >= 1f)
				{
					if (id == 6)
						Story.onEvent(2);

					if (id == 9)
						Story.onEvent(3);

					if (id == 18)
						Story.onEvent(4);
				}
			}
			else
			{
				// City.Tick sets population to zero before it calls OnTick on its slots, so
				// population is rebuilt from the finished buildings each tick. The Game totals
				// keep accumulating instead.
				sender.population += add_population;
				Game.science += add_science;
				Game.enginery += add_enginery;
				Game.production += add_production;
			}
		}
	}

	public TextAsset asset;
	public Sprite[] icons;
	public List<Building> default_buildings;

	/// <summary>
	/// Copies the listed fields into a new object, so later changes to the copy's progress leave
	/// the template untouched.
	/// </summary>
	static public Building Duplicate(Building _instance)
	{
		Building new_building = new Building();
		new_building.name = _instance.name;
		new_building.description = _instance.description;
		new_building.id = _instance.id;
		new_building.add_population = _instance.add_population;
		new_building.add_science = _instance.add_science;
		new_building.add_enginery = _instance.add_enginery;
		new_building.add_production = _instance.add_production;
		new_building.price_population = _instance.price_population;
		new_building.price_science = _instance.price_science;
		new_building.price_enginery = _instance.price_enginery;
		new_building.price_production = _instance.price_production;
		new_building.build_progress = _instance.build_progress;
		new_building.probability = _instance.probability;
		new_building.research = _instance.research;

		return new_building;
	}

	public static Buildings instance;

	void Start () 
	{
		instance = this;

		TextReader tr = new StringReader(asset.text);
		XmlTextReader reader = new XmlTextReader(tr);
		Building building = new Building();
		// id_count is static, so a second Start (a reloaded scene) numbers from 0 again.
		id_count = 0;
		building.id = id_count;
		default_buildings = new List<Building>();

		string nodename;

		Debug.Log("Buildings.Start");

		// Fields are set as their element names appear, at any nesting depth. The unique element
		// closes a record, so it must come last in each building, and fields read after the last
		// unique are not stored.
		while (reader.Read())
		{
			nodename = reader.Name;
			if (nodename == "name") building.name = reader.ReadElementContentAsString();
			if (nodename == "description") building.description = reader.ReadElementContentAsString();
			if (nodename == "add_population") building.add_population = reader.ReadElementContentAsFloat();
			if (nodename == "add_science") building.add_science = reader.ReadElementContentAsFloat();
			if (nodename == "add_enginery") building.add_enginery = reader.ReadElementContentAsFloat();
			if (nodename == "add_production") building.add_production = reader.ReadElementContentAsFloat();
			if (nodename == "probability") building.probability = reader.ReadElementContentAsFloat();
			
			if (nodename == "price_population") building.price_population = reader.ReadElementContentAsFloat();
			if (nodename == "price_production") building.price_production = reader.ReadElementContentAsFloat();
			if (nodename == "price_enginery") building.price_enginery = reader.ReadElementContentAsFloat();
			if (nodename == "price_science") building.price_science = reader.ReadElementContentAsFloat();

			if (nodename == "research") building.research = reader.ReadElementContentAsInt();
			if (nodename == "unique")
			{
				building.unique = reader.ReadElementContentAsInt();
				// The id is assigned before the next record starts, so ids run 0, 1, 2 and match
				// list positions.
				default_buildings.Add(building);
				id_count ++;

				building = new Building();
				building.id = id_count;
			}
		}
	}
}
