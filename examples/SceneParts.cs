using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What both examples build their scenes from, and their start: an optional first argument seeds the
/// random numbers, then the scene is built and handed to the console.
/// </summary>
static class SceneParts
{
    public static void Play(string[] args, Action build)
    {
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        build();
        Engine.Run(Console.In);
    }

    // Prefabs lie under an inactive object: they get no Awake, Start or Update, and their copies are active.
    public static Transform Prefabs()
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        return holder.transform;
    }

    public static TextAsset Asset(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
    }

    public static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    public static Text Label(string name, Transform parent, string text)
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A button with a label named as the button, so that show tells what to click.
    public static Button Press(string name, Transform parent, string label, Action onClick = null)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        Label(name, go.transform, label);
        return b;
    }
}
