/*
 * Tests for the space-race strategy scene: the city map, building slots, research, story events
 * and game speed. The helpers read cities and catalogue entries, find a city's empty lot, add up
 * what its finished buildings yield, parse the HUD date, and open slots or buy buildings through
 * console clicks. Tests often set the stocks in Game or a slot's progress directly, then advance
 * time with waits at some speed or by sending "Tick" to an object. Each test starts a new session
 * through Scene.Start, so stocks and research states don't carry over.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SpaceRaceTests
{
    static City[] Cities() { return PanelMap.instance.GetComponentsInChildren<City>(); }
    static Buildings.Building Catalogue(int id) { return Buildings.instance.default_buildings[id]; }
    static Researchs.Research Research(int id) { return Researchs.instance.researchs[id]; }
    /// <summary>
    /// Id 0 is the empty lot. The result is -1 when the city has none.
    /// </summary>
    static int Lot(City city) { return city.slots.FindLastIndex(s => s.id == 0); }
    static string[] Lines(string output, string prefix) { return output.Split('\n').Where(l => l.StartsWith(prefix)).ToArray(); }

    static float Yield(City city, Func<Buildings.Building, float> kind)
    {
        // Only finished slots (progress of at least 1) count toward a yield.
        return city.slots.Where(s => s.build_progress >= 1f).Sum(kind);
    }

    static DateTime Date()
    {
        // Reads the HUD line "Date: dd.MM.yyyy" with the invariant culture, so parsing doesn't
        // depend on the machine's locale.
        return DateTime.ParseExact(Regex.Match(Scene.Do("show"), @"Date: (\S+)").Groups[1].Value, "dd.MM.yyyy", CultureInfo.InvariantCulture);
    }

    static Buildings.Building Finished(int id)
    {
        // A copy, so the catalogue entry itself keeps its build progress.
        Buildings.Building b = Buildings.Duplicate(Catalogue(id));
        b.build_progress = 1f;
        return b;
    }

    static string Open(City city, int slot)
    {
        // Slot buttons are numbered from 1, so slot index 15 is ButtonSlot 16.
        return Scene.Do("click " + city.name, "click ButtonSlot " + (slot + 1));
    }

    // Buys the building through the build list, in the most populous city's last empty lot: the
    // city's tick sums the population slot by slot, so a later slot builds faster.
    static void Build(int id)
    {
        // First throws if no city has an empty lot.
        City city = Cities().OrderByDescending(c => c.population).First(c => Lot(c) >= 0);
        Open(city, Lot(city));
        // The build list shows, in id order, the buildings that need no research or whose research
        // is finished. The place of id is the number of such buildings with a lower id, and
        // buttons are numbered from 1.
        int place = Buildings.instance.default_buildings.Count(b => b.id < id && (b.research < 0 || Research(b.research).state == Researchs.State.Finished));
        Scene.Do("click ButtonBuild " + (place + 1));
    }

    static string RunUntil(int storyEvent)
    {
        string output = Scene.Do("click ButtonSpeed3");
        // At most 30 waits of half a second at top speed. The loop stops early once the story
        // reaches the wanted event.
        for (int i = 0; i < 30 && Story.current_event < storyEvent; i++)
            output += Scene.Do("wait 0.5");
        return output;
    }

    [Fact]
    public void OpeningShowsTheDateStocksAndFirstCityPaused()
    {
        string output = Scene.Start(SpaceRaceScene.Build);
        City city = Assert.Single(Cities());
        Assert.Contains("Date: 02.08.1946", output);
        Assert.Contains("Science: 0", output);
        Assert.Contains("Enginery: 0", output);
        Assert.Contains("Production: " + Mathf.FloorToInt(Game.production), output);
        Assert.InRange(Game.production, 30f, 49f);
        Assert.Contains("MessageCaption: Здравствуйте, товарищ Королёв", output);
        Assert.Contains("ЗАТО " + city.city_name + ".", output);
        Assert.Contains(city.name + ": " + city.city_name, output);
        Assert.Equal(0, ButtonGameSpeed.current_value);
        // The button for the current speed is disabled, and the game starts paused at 0.
        Assert.Contains("? ButtonSpeed0 is disabled", Scene.Do("click ButtonSpeed0"));
        // While paused, the date doesn't change and isn't printed again.
        Assert.DoesNotContain("Date", Scene.Do("wait 3"));

        // Loaded again, the scene numbers its buildings and slots from 0 and ticks only its own objects.
        Scene.Do("click " + city.name, "click ButtonSlot 16", "click ButtonSpeed1");
        Assert.Contains("Date: 02.08.1946", Scene.Load(SpaceRaceScene.Build));
        // Building ids start from 0 again after a reload instead of continuing.
        Assert.Equal(Enumerable.Range(0, Buildings.instance.default_buildings.Count), Buildings.instance.default_buildings.Select(b => b.id));
        city = Assert.Single(Cities());
        Assert.Contains("BuildingName: " + city.slots[15].name, Open(city, 15));
        // After the reload only the new scene's objects tick: two seconds at speed 1 add one day.
        Assert.Contains("Date: 03.08.1946", Scene.Do("click ButtonSpeed1", "wait 2"));
    }

    [Fact]
    public void SpeedButtonSetsTheSpeedAndEachTickAddsADayAndTheYields()
    {
        Scene.Start(SpaceRaceScene.Build);
        Assert.DoesNotContain("?", Scene.Do("click ButtonMessageClose", "click ButtonSpeed2"));
        // ButtonSpeed2 sets the speed value to 5.
        Assert.Equal(5, ButtonGameSpeed.current_value);
        Assert.Contains("? ButtonSpeed2 is disabled", Scene.Do("click ButtonSpeed2"));
        Assert.DoesNotContain("?", Scene.Do("click ButtonSpeed1", "click ButtonSpeed3", "click ButtonSpeed0"));

        City city = Cities()[0];
        city.slots[Lot(city)] = Finished(6);
        city.slots[Lot(city)] = Finished(9);
        DateTime date = Date();
        float production = Game.production, science = Game.science, enginery = Game.enginery;
        Scene.Do("click ButtonSpeed3", "wait 2", "click ButtonSpeed0");
        // Each tick adds one day, so the difference in days is the number of ticks.
        int ticks = (Date() - date).Days;
        Assert.InRange(ticks, 30, 40);
        Assert.Equal(production + ticks * Yield(city, b => b.add_production), Game.production, 3);
        // The lab adds 2 science per tick, and the asserts expect the same 2 of enginery.
        Assert.Equal(science + ticks * 2f, Game.science, 3);
        Assert.Equal(enginery + ticks * 2f, Game.enginery, 3);
        // A city's population is the sum of the population yields of its finished slots.
        Assert.Equal(Yield(city, b => b.add_population), city.population);
    }

    [Fact]
    public void ClickingACityShowsItsNamePopulationYieldsAndSlots()
    {
        Scene.Start(SpaceRaceScene.Build);
        City city = Cities()[0];
        Scene.Do("click ButtonMessageClose", "click ButtonSpeed3", "wait 1", "click ButtonSpeed0");
        string output = Scene.Do("click " + city.name);
        Assert.Same(city, City.selected);
        Assert.Contains("CityName: " + city.city_name, output);
        Assert.Contains("CityPopulation: " + Yield(city, b => b.add_population), output);
        Assert.Contains("CityProduction: +" + Yield(city, b => b.add_production), output);
        Assert.Equal(city.slots.Select(s => "ButtonSlot: " + s.name), Lines(output, "ButtonSlot: "));
    }

    [Fact]
    public void ASlotShowsItsBuildingOrForALotTheUnlockedBuildings()
    {
        Scene.Start(SpaceRaceScene.Build);
        City city = Cities()[0];
        // Id 1 is the barracks, which the starting city already has built.
        int built = city.slots.FindIndex(s => s.id == 1);
        string output = Open(city, built);
        Assert.Contains("BuildingName: Бараки", output);
        Assert.Contains("YieldPopulation: +50", output);
        // A finished building doesn't show its build progress.
        Assert.DoesNotContain("BuildProgress", output);
        city.slots[built].build_progress = 0.25f;
        Assert.Contains("BuildProgress: 25%", Open(city, built));

        string[] free = { "BuildingName: Пустырь", "BuildingName: Бараки", "BuildingName: Мастерская", "BuildingName: Жилой дом", "BuildingName: Завод" };
        // An empty lot lists the buildings that can be built there, with the empty lot first.
        Assert.Equal(free, Lines(Open(city, Lot(city)), "BuildingName: "));
        // Finishing research 0 adds three more entries, among them the lab.
        Research(0).state = Researchs.State.Finished;
        string[] names = Lines(Open(city, Lot(city)), "BuildingName: ");
        Assert.Equal(8, names.Length);
        Assert.Contains("BuildingName: Лаборатория", names);
    }

    [Fact]
    public void BuyingChargesOnlyWhenPossibleAndFinishedMilestonesHandOutCities()
    {
        Scene.Start(SpaceRaceScene.Build);
        Scene.Do("click ButtonMessageClose");
        City city = Cities()[0];
        int lot = Lot(city);
        Research(0).state = Researchs.State.Finished;
        // The lab costs 60 production, so 59 falls short.
        Game.production = 59f;
        Open(city, lot);
        // The lab (the 7th entry) can't be bought while the stocks fall short, nor without a chosen
        // slot, nor when the stocks fell short after the last frame enabled its button.
        Assert.Contains("? ButtonBuild is disabled", Scene.Do("click ButtonBuild 7"));
        Game.production = 100f;
        Scene.Do("wait 0.1");
        // The button is enabled after this frame, but with no slot chosen the click buys nothing.
        City.selected_slot = -1;
        Scene.Do("click ButtonBuild 7");
        Assert.Equal((100f, 0), (Game.production, city.slots[lot].id));
        Open(city, lot);
        // The button is still enabled from the last frame, yet the click charges nothing and
        // builds nothing.
        Game.production = 59f;
        Scene.Do("click ButtonBuild 7");
        Assert.Equal((59f, 0), (Game.production, city.slots[lot].id));

        Game.production = 100f;
        Scene.Do("wait 0.1");
        string output = Scene.Do("click ButtonBuild 7");
        // 100 minus the lab's price of 60 leaves 40.
        Assert.Equal(40f, Game.production);
        Assert.Contains("BuildingName: Лаборатория", output);
        Assert.Contains("BuildProgress: 0%", output);
        Scene.Do("click ButtonSpeed3", "wait 0.1");
        Assert.InRange(city.slots[lot].build_progress, 0.05f, 0.99f);
        // An unfinished lab yields no science.
        Assert.Equal(0f, Game.science);
        // A finished lab moves the story to event 2. Its message pauses the game and a second city
        // appears.
        output = RunUntil(2);
        Assert.Contains("MessageCaption: Лаборатория построена", output);
        Assert.Equal(0, ButtonGameSpeed.current_value);
        Assert.Equal(2, Cities().Length);
        Assert.Contains(Cities().First(c => c != city).city_name, output);

        // These two researches unlock the design bureau (id 9) and the launch (id 18); the stocks
        // are made large enough to pay for them.
        Research(1).state = Research(4).state = Researchs.State.Finished;
        Game.production = Game.science = Game.enginery = 1000f;
        Build(9);
        Assert.Contains("MessageCaption: Спутник-1", RunUntil(3));
        // Each later milestone hands out more cities: 2, then 4, then 7.
        Assert.Equal(4, Cities().Length);
        Build(18);
        Assert.Contains("MessageCaption: Запуск прошёл успешно!", RunUntil(4));
        Assert.Equal(7, Cities().Length);
    }

    [Fact]
    public void ResearchIsBoughtProgressesAndUnlocksTheNext()
    {
        Scene.Start(SpaceRaceScene.Build);
        Scene.Do("click ButtonMessageClose");
        Assert.Equal(new[] { "ResearchName: Научная база" }, Lines(Scene.Do("click ButtonResearch"), "ResearchName: "));
        // A second click on ButtonResearch closes the research list.
        Assert.DoesNotContain("ResearchName", Scene.Do("click ButtonResearch", "show"));
        Game.production = 100f;
        Scene.Do("click ButtonResearch", "click ButtonStudy");
        // Starting the research charges 40 production.
        Assert.Equal(60f, Game.production);
        Assert.Equal(Researchs.State.Started, Research(0).state);
        // Research that has already started can't be bought again.
        Assert.Contains("? ButtonStudy is disabled", Scene.Do("click ButtonStudy"));

        string output = Scene.Do("click ButtonSpeed1", "wait 3");
        Assert.Contains("ResearchProgress: ", output);
        Assert.InRange(Research(0).progress, 0.05f, 0.5f);
        output = Scene.Do("click ButtonSpeed3", "wait 2");
        Assert.Equal(Researchs.State.Finished, Research(0).state);
        // Once the base research is finished, the next one in the chain takes its place in the
        // list.
        Assert.Equal(new[] { "ResearchName: Конструкторская школа" }, Lines(output, "ResearchName: "));
        Assert.Equal(new[] { "ResearchName: Конструкторская школа" }, Lines(Scene.Do("click ButtonMode1"), "ResearchName: "));
        City city = Cities()[0];
        Assert.Contains("BuildingName: Лаборатория", Open(city, Lot(city)));
    }

    [Fact]
    public void MessagesCloseAndThePassedDeadlineFailsTheMissionAndStopsTime()
    {
        Scene.Start(SpaceRaceScene.Build);
        Scene.Do("click ButtonMessageClose");
        Assert.DoesNotContain("Message", Scene.Do("show"));
        // Fifty seconds at top speed run past the mission's deadline.
        string output = Scene.Do("click ButtonSpeed3", "wait 50");
        Assert.Contains("MessageCaption: Миссия провалена", output);
        Assert.Equal(0, ButtonGameSpeed.current_value);
        // After the failure, no speed advances the date any more.
        Assert.DoesNotContain("Date", Scene.Do("click ButtonSpeed3", "wait 2"));
    }

    [Fact]
    public void CataloguesParseInOrderAndEachResearchIsPayableFromEarlierYields()
    {
        Scene.Start(SpaceRaceScene.Build);
        var buildings = Buildings.instance.default_buildings;
        var researchs = Researchs.instance.researchs;
        Assert.Equal(Enumerable.Range(0, 19), buildings.Select(b => b.id));
        // Each building has its own icon.
        Assert.Equal(buildings.Count, Buildings.instance.icons.Length);
        Assert.Equal(Enumerable.Range(0, researchs.Count), researchs.Select(r => r.id));
        Assert.All(buildings, b => Assert.False(string.IsNullOrEmpty(b.name) || string.IsNullOrEmpty(b.description)));
        Assert.All(buildings, b => Assert.InRange(b.research, -1, researchs.Count - 1));
        Assert.Equal(new[] { "Пустырь", "Лаборатория", "Конструкторское бюро", "Запуск спутника" }, new[] { 0, 6, 9, 18 }.Select(i => buildings[i].name));
        Assert.Equal((2f, 60f, 0, 0), (buildings[6].add_science, buildings[6].price_production, buildings[6].research, buildings[6].unique));
        Assert.Equal(1, buildings[18].unique);

        for (int i = 0; i < researchs.Count; i++)
        {
            Researchs.Research r = researchs[i];
            Assert.False(string.IsNullOrEmpty(r.name));
            // A research may only require an earlier one, so Prerequisite's chain of indices
            // always falls and ends.
            Assert.InRange(r.research, -1, i - 1);
            // These are the buildings available before research i: those that need no research,
            // and those whose research must be finished before i.
            var before = buildings.Where(b => b.research < 0 || Prerequisite(b.research, i));
            Assert.True(r.price_production == 0f || before.Any(b => b.add_production > 0f), r.name);
            Assert.True(r.price_science == 0f || before.Any(b => b.add_science > 0f), r.name);
            Assert.True(r.price_enginery == 0f || before.Any(b => b.add_enginery > 0f), r.name);
        }
    }

    // Whether research j must be finished before research i.
    static bool Prerequisite(int j, int i)
    {
        // Follows the chain of required researches from i's own requirement down to -1. For
        // example, if 2 requires 1 and 1 requires 0, then Prerequisite(0, 2) visits 1 and then 0,
        // and returns true.
        for (int k = Research(i).research; k >= 0; k = Research(k).research)
            if (k == j)
                return true;
        return false;
    }

    [Fact]
    public void BuildAndResearchProgressFollowTheirRates()
    {
        Scene.Start(SpaceRaceScene.Build);
        City city = Cities()[0];
        // Last, so that its speed sees the whole population, which the city's tick sums slot by slot.
        Buildings.Building lab = Buildings.Duplicate(Catalogue(6));
        // Slot 15 is the last slot, so the whole population has been summed when this slot's build
        // speed is computed.
        city.slots[15] = lab;
        float population = Yield(city, b => b.add_population);
        city.gameObject.SendMessage("Tick");
        // For example, a population of 450 gives (450 + 50) / 50 / 60 = 1/6 of the building per
        // tick.
        Assert.Equal((population + 50f) / 50f / 60f, lab.build_progress, 5);
        Assert.Equal(0f, Game.science);
        lab.build_progress = 1f;
        city.gameObject.SendMessage("Tick");
        Assert.Equal(2f, Game.science);

        Researchs.Research engines = Research(2);
        engines.state = Researchs.State.Started;
        Game.science = 30f;
        Game.enginery = 10f;
        Game.production = 1000f;
        Researchs.instance.gameObject.SendMessage("Tick");
        // 40 * 0.05 / 80 = 0.025 of the research in one tick.
        Assert.Equal(40f * 0.05f / 80f, engines.progress, 5);
        // Research 3 was never started, so the tick leaves it unchanged.
        Assert.Equal(0f, Research(3).progress);
        engines.progress = 0.99f;
        // A tick from 0.99 brings the progress to 1, and the research is then Finished.
        Researchs.instance.gameObject.SendMessage("Tick");
        Assert.Equal(Researchs.State.Finished, engines.state);
    }

    [Fact]
    public void CitiesDrawFinishedHousingProductionAndLotsAndTickTheirYields()
    {
        Scene.Start(SpaceRaceScene.Build);
        for (int i = 0; i < 6; i++)
            Assert.NotNull(PanelMap.instance.AddRandomCity());
        // The map holds seven cities at most, counting the first; the seventh call gets null.
        Assert.Null(PanelMap.instance.AddRandomCity());
        City[] cities = Cities();
        Assert.Equal(7, cities.Select(c => c.city_name).Distinct().Count());
        // The number after the hyphen in each city's name is between 5 and 29.
        Assert.All(cities, c => Assert.InRange(int.Parse(c.city_name.Split('-')[1]), 5, 29));
        // Every city has 16 finished buildings of the kinds with a positive draw probability.
        Assert.All(cities, c => Assert.Equal(16, c.slots.Count(s => s.build_progress == 1f && Catalogue(s.id).probability > 0f)));
        Assert.All(cities, c => Assert.Equal(Yield(c, b => b.add_population), c.population));
        var drawn = cities.SelectMany(c => c.slots).ToList();
        Assert.Contains(drawn, s => s.id == 0);
        Assert.Contains(drawn, s => s.add_population > 0f);
        Assert.Contains(drawn, s => s.add_production > 0f);

        City city = cities[0];
        float production = Game.production;
        city.gameObject.SendMessage("Tick");
        Assert.Equal(Yield(city, b => b.add_production), city.add_production, 3);
        Assert.Equal(production + city.add_production, Game.production, 3);
        // For example, a population of 1000 gives a width of 16 + 8 * 1000 / 500 = 32.
        Assert.Equal(16f + 8f * city.population / 500f, city.GetComponent<RectTransform>().sizeDelta.x, 3);
    }
}
