using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The log on screen, newest line last. A text logged with newLine begins a line; without it the
/// text goes on at the end of the last line, which is why some texts end in a space.
/// </summary>
public class BattleLog : MonoBehaviour {

    public static BattleLog instance;
    public Text text;
    public int maxLines = 6;

    List<string> lines = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public static void Log(string message, string color, bool newLine = false)
    {
        string line = "<color=" + color + ">" + message + "</color>";
        if (newLine || instance.lines.Count == 0)
            instance.lines.Add(line);
        else
            instance.lines[instance.lines.Count - 1] += line;
        if (instance.lines.Count > instance.maxLines)
            instance.lines.RemoveAt(0);
        instance.text.text = string.Join("\n", instance.lines);
    }
}
