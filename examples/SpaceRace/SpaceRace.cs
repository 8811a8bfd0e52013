/*
 * Build lays out the space race in the order its Start methods need. First come the game with its
 * speed buttons and stat labels, then the building and research catalogues, each given one blank
 * sprite per entry. Then come the story with its message template, the clickable towns, and the
 * city, build, building and research panels. Templates for messages, build entries and research
 * entries lie under the inactive prefab holder, and the story and panels keep references to them.
 * Most objects are roots with a null parent, and the console finds buttons by name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneParts;

/// <summary>
/// The space race's scene, built in code as the scene file would build it, then played from the console
/// (see the README).
/// </summary>
public static class SpaceRaceScene
{
    static Transform prefabs;

    public static void Main(string[] args)
    {
        Play(args, Build);
    }

    // Made in the order the Start methods rely on: the map's Start fires the first story event, which
    // needs the stocks, speed buttons, catalogues and story already started.
    public static void Build()
    {
        prefabs = Prefabs();

        new GameObject("Game").AddComponent<Game>();
        string[] speedLabels = { "Пауза", "x1", "x5", "x25" };
        int[] speeds = { 0, 1, 5, 25 };
        for (int i = 0; i < speeds.Length; i++)
        {
            // ButtonSpeed0 to ButtonSpeed3 pair labels with speeds by index, so ButtonSpeed2 shows
            // x5 and its ButtonGameSpeed holds 5.
            Button b = Press("ButtonSpeed" + i, null, speedLabels[i]);
            ButtonGameSpeed speed = b.gameObject.AddComponent<ButtonGameSpeed>();
            speed.value = speeds[i];
            b.onClick.AddListener(speed.OnClick);
        }
        Label("Date", null, "").gameObject.AddComponent<TextDate>();
        Label("Science", null, "").gameObject.AddComponent<TextStats>().mode = TextStats.Mode.science;
        Label("Enginery", null, "").gameObject.AddComponent<TextStats>().mode = TextStats.Mode.enginery;
        Label("Production", null, "").gameObject.AddComponent<TextStats>().mode = TextStats.Mode.production;

        Buildings buildings = new GameObject("Buildings").AddComponent<Buildings>();
        buildings.asset = Asset("Buildings.xml");
        buildings.icons = Icons(buildings.asset, "unique");
        Researchs researchs = new GameObject("Researchs").AddComponent<Researchs>();
        researchs.asset = Asset("Researchs.xml");
        researchs.icons = Icons(researchs.asset, "research");

        Story story = new GameObject("Story").AddComponent<Story>();
        // The message template sits under the prefab holder, and story keeps it as
        // message_instance; story's parent for messages is set only at the end of Build.
        PanelMessage message = Ui("PanelMessage", prefabs).AddComponent<PanelMessage>();
        message.text_caption = Label("MessageCaption", message.transform, "");
        message.text_description = Label("MessageText", message.transform, "");
        Press("ButtonMessageClose", message.transform, "Закрыть", message.Colse);
        story.message_instance = message;

        // Closed towns: the object's name to click, and the label's base name, which Init numbers.
        Transform map = Ui("PanelMap", null).AddComponent<PanelMap>().transform;
        string[] towns = { "Arzamas", "Арзамас", "Chelyabinsk", "Челябинск", "Krasnoyarsk", "Красноярск",
            "Sverdlovsk", "Свердловск", "Tomsk", "Томск", "Penza", "Пенза", "Zlatoust", "Златоуст" };
        // This steps two at a time through the pairs. The even entry names the object the console
        // clicks and the odd one is its label's text, so fourteen entries give seven towns.
        for (int i = 0; i < towns.Length; i += 2)
        {
            GameObject town = Ui(towns[i], map);
            City city = town.AddComponent<City>();
            town.AddComponent<Button>().onClick.AddListener(city.OnClick);
            Label(towns[i], town.transform, towns[i + 1]);
        }

        UIActions ui = new GameObject("UIActions").AddComponent<UIActions>();
        ui.panel_city = CityPanel(ui);
        ui.panel_build = BuildPanel(ui);
        // Building fills the icon, name, description and yield shared with build entries; the
        // progress slider belongs to this panel alone.
        ui.panel_building = Building(Ui("PanelBuilding", null).AddComponent<PanelBuilding>());
        ui.panel_building.sl_progress = Ui("BuildProgress", ui.panel_building.transform).AddComponent<Slider>();
        ui.panel_research = ResearchPanel(ui, researchs);
        Press("ButtonResearch", null, "Исследования", ui.PanelResearchShow);

        // Made last; Ui gives it the RectTransform that GetComponent returns here.
        story.message_parent = Ui("Messages", null).GetComponent<RectTransform>();
    }

    static GameObject CityPanel(UIActions ui)
    {
        PanelCity panel = Ui("PanelCity", null).AddComponent<PanelCity>();
        panel.txt_city_name = Label("CityName", panel.transform, "");
        panel.p_resources = Resources("City", panel.transform);
        // A slot's number is the order its Start runs in; its own Image comes before its icon's.
        panel.btn_slots = new ButtonSlot[16];
        for (int i = 0; i < panel.btn_slots.Length; i++)
        {
            // All sixteen buttons share the name ButtonSlot, so the console picks one by position,
            // as in click ButtonSlot 3 for the third on screen.
            Button b = Press("ButtonSlot", panel.transform, "");
            Ui("SlotIcon", b.transform).AddComponent<Image>();
            panel.btn_slots[i] = b.gameObject.AddComponent<ButtonSlot>();
            b.onClick.AddListener(panel.btn_slots[i].onCLick);
        }
        Press("ButtonCityHide", panel.transform, "Закрыть", ui.PanelCityHide);
        return panel.gameObject;
    }

    static PanelBuild BuildPanel(UIActions ui)
    {
        PanelBuild panel = Ui("PanelBuild", null).AddComponent<PanelBuild>();
        panel.list_content = Ui("BuildList", panel.transform).GetComponent<RectTransform>();
        // The build entry template lies under the prefab holder. The generic Building returns it
        // still typed as ButtonBuildItem, so its price and buy button can be added.
        ButtonBuildItem item = Building(Ui("BuildItem", prefabs).AddComponent<ButtonBuildItem>());
        item.p_price = Resources("Price", item.transform);
        item.btn_buy = Press("ButtonBuild", item.transform, "Построить", item.onBuy);
        panel.button_building_instance = item;
        Press("ButtonBuildHide", panel.transform, "Закрыть", ui.PanelBuildHide);
        return panel;
    }

    static GameObject ResearchPanel(UIActions ui, Researchs researchs)
    {
        GameObject panel = Ui("PanelResearch", null);
        string[] modes = { "Наука", "Техника" };
        for (int i = 0; i < modes.Length; i++)
        {
            // This takes a fresh copy on each pass. Otherwise both lambdas would share the loop's
            // i, which ends at 2, and both buttons would call setMode(2).
            int mode = i;
            Press("ButtonMode" + i, panel.transform, modes[i], () => researchs.setMode(mode));
        }
        researchs.list_content = Ui("ResearchList", panel.transform).GetComponent<RectTransform>();
        // The research entry template, inactive under the prefab holder, gets an icon, a name, a
        // progress slider whose fill Image is the slider's child, a price and a study button.
        ButtonResearchItem item = Ui("ResearchItem", prefabs).AddComponent<ButtonResearchItem>();
        item.gfx_image = Ui("ResearchIcon", item.transform).AddComponent<Image>();
        item.txt_name = Label("ResearchName", item.transform, "");
        item.sl_progress = Ui("ResearchProgress", item.transform).AddComponent<Slider>();
        item.progressbar_fill = Ui("ResearchFill", item.sl_progress.transform).AddComponent<Image>();
        item.p_price = Resources("Price", item.transform);
        item.btn_buy = Press("ButtonStudy", item.transform, "Исследовать", item.onBuy);
        researchs.button_research_instance = item;
        Press("ButtonResearchHide", panel.transform, "Закрыть", ui.PanelResearchHide);
        return panel;
    }

    // The parts a building's view shares with a build list entry.
    static T Building<T>(T panel) where T : PanelBuilding
    {
        panel.gfx_image = Ui("BuildingIcon", panel.transform).AddComponent<Image>();
        panel.txt_name = Label("BuildingName", panel.transform, "");
        panel.txt_description = Label("BuildingDescription", panel.transform, "");
        panel.p_resources = Resources("Yield", panel.transform);
        return panel;
    }

    // Four icons, each with its value, in the order population, production, enginery, science.
    static PanelResources Resources(string prefix, Transform parent)
    {
        // Names are built from the prefix: under CityResources lie CityPopulationIcon with its
        // label CityPopulation, and so on.
        PanelResources panel = Ui(prefix + "Resources", parent).AddComponent<PanelResources>();
        foreach (string kind in new[] { "Population", "Production", "Enginery", "Science" })
        {
            GameObject icon = Ui(prefix + kind + "Icon", panel.transform);
            icon.AddComponent<Image>();
            Label(prefix + kind, icon.transform, "");
        }
        return panel;
    }

    // A blank icon for each entry of a catalogue, counted by the field that closes an entry.
    static Sprite[] Icons(TextAsset catalogue, string last)
    {
        // Splitting on the closing tag gives one more piece than there are tags: three <unique>
        // tags give four pieces, hence three sprites.
        var icons = new Sprite[catalogue.text.Split("<" + last + ">").Length - 1];
        for (int i = 0; i < icons.Length; i++)
            icons[i] = new Sprite();
        return icons;
    }
}
