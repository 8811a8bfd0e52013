// Stands in for the Unity engine (not the engine): the frame loop, and the console that takes the place
// of screen, keyboard and mouse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<Component, string> shown = new Dictionary<Component, string>();

        public static TextWriter Out = Console.Out;

        static Engine()
        {
            // This forces the invariant culture on the whole program, which Unity does not do, so
            // number parsing and formatting ignore the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        static Dictionary<FieldInfo, object> loaded;

        // A new play session, as entering play mode reloads the scripts: the scene is emptied and the
        // static fields of the scripts' classes get back the values they had at the first reset.
        public static void Reset(Assembly scripts)
        {
            Unload();
            Input.down.Clear();
            Time.time = 0f;
            if (loaded == null)
                loaded = scripts.GetTypes().Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
            foreach (var field in loaded)
                field.Key.SetValue(null, field.Value);
        }

        // The scene's end, as another scene loads: every object is destroyed; the static fields stay.
        public static void Unload()
        {
            foreach (GameObject go in objects.ToList())
                Remove(go);
            pendingDestroy.Clear(); routines.Clear(); shown.Clear();
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b is null || b.awoken)
                return;
            b.awoken = true;
            Call(b, "Awake");
        }

        // Awake for each component of an object that has just become active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToList())
                Awake(c as MonoBehaviour);
            foreach (Transform child in go.transform)
                Wake(child.gameObject);
        }

        // Calls the method of that name, private too, declared on the component's class or a base.
        internal static void Call(Component c, string name)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            m?.Invoke(c, null);
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        public static void Frame()
        {
            for (int i = 0; i < components.Count; i++)
                if (components[i] is MonoBehaviour b && !b.started && b.awoken && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Here FixedUpdate runs exactly once per frame, before Update. Unity calls it on its
            // fixed timestep instead, which can be zero or several times in one frame.
            List<MonoBehaviour> running = components.OfType<MonoBehaviour>().Where(b => b.started).ToList();
            foreach (MonoBehaviour b in running)
                if (Live(b))
                    Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in running)
                if (Live(b))
                    Call(b, "Update");
            Time.time += Time.deltaTime;
            foreach (Routine r in routines.ToList())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || (Time.time >= r.resumeAt && !r.Step()))
                    routines.Remove(r);
            foreach (Object o in pendingDestroy.ToList())
                Remove(o);
            pendingDestroy.Clear();
        }

        static void Remove(Object o)
        {
            if (o.destroyed)
                return;
            o.destroyed = true;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform)
                    Remove(child.gameObject);
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    components.Remove(c);
                    Ended(c);
                }
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                c.owner.components.Remove(c);
                components.Remove(c);
                Ended(c);
            }
        }

        // OnDestroy, for a component whose object was once active.
        static void Ended(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
                Call(b, "OnDestroy");
        }

        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal float resumeAt;

            internal bool Step()
            {
                if (!body.MoveNext())
                    return false;
                // Any yielded value other than WaitForSeconds resumes on the next frame; in Unity,
                // WaitForEndOfFrame resumes at the end of the same frame.
                resumeAt = Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0f);
                return true;
            }
        }

        // Objects in hierarchy order: the roots as they were made, each followed by its children.
        static IEnumerable<GameObject> Hierarchy(IEnumerable<GameObject> level)
        {
            foreach (GameObject go in level)
                if (go.activeInHierarchy)
                {
                    yield return go;
                    foreach (GameObject child in Hierarchy(go.transform.children.Select(t => t.gameObject)))
                        yield return child;
                }
        }

        static IEnumerable<T> OnScreen<T>() where T : Behaviour
        {
            return Hierarchy(objects.Where(o => o.transform.parent is null).ToList())
                .SelectMany(o => o.components.OfType<T>()).Where(c => c.enabled);
        }

        static string Plain(string text)
        {
            return Regex.Replace(text, "</?(color|b|i|size)[^>]*>", "");
        }

        public static void Run(TextReader input)
        {
            Frame();
            Print(false);
            string line;
            while ((line = input.ReadLine()) != null)
                Command(line);
        }

        // One console command, then what it changed on the screen.
        public static void Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            if (words[0] == "show")
            {
                Print(true);
                return;
            }
            if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
                Wait(seconds);
            else if (words[0] == "click" && words.Length >= 2)
                Click(words[1], words.Length > 2 && int.TryParse(words[2], out int n) ? n : 1);
            else if (Enum.IsDefined(typeof(KeyCode), words[0]))
            {
                Input.down.Add(Enum.Parse<KeyCode>(words[0]));
                Frame();
                Input.down.Clear();
                Wait(0.2f);
            }
            else
                Out.WriteLine("? " + line + " (a key: W A S D ..., click NAME [N], wait SECONDS, show)");
            Print(false);
        }

        public static void Wait(float seconds)
        {
            for (int i = 0; i < Mathf.CeilToInt(seconds / Time.deltaTime - 0.001f); i++)
                Frame();
        }

        static void Click(string name, int n)
        {
            Button button = OnScreen<Button>().Where(b => b.name == name).Skip(n - 1).FirstOrDefault();
            if (button == null)
                Out.WriteLine("? no button " + name + " " + n + " on the screen");
            else if (!button.interactable)
                Out.WriteLine("? " + name + " is disabled");
            else
            {
                button.onClick.Invoke();
                Wait(0.2f);
            }
        }

        // Texts and sliders whose content changed (or all, for show), and sprites that moved, showed or hid.
        static void Print(bool all)
        {
            var now = new Dictionary<Component, string>();
            foreach (Text t in OnScreen<Text>())
                now[t] = Plain(t.text ?? "");
            foreach (SpriteRenderer s in OnScreen<SpriteRenderer>().Where(s => s.color.a > 0f))
                now[s] = s.transform.position.ToString();
            foreach (Slider s in OnScreen<Slider>())
                now[s] = Mathf.FloorToInt(s.value * 100f) + "%";
            foreach (var pair in now)
                if (all || !shown.TryGetValue(pair.Key, out string before) || before != pair.Value)
                    Out.WriteLine((pair.Key is SpriteRenderer ? "sprite " : "") + pair.Key.name + ": " + pair.Value);
            foreach (Component gone in shown.Keys.Where(c => !now.ContainsKey(c) && c is SpriteRenderer))
                Out.WriteLine("sprite " + gone.name + (gone.destroyed ? ": gone" : ": hidden"));
            shown = now;
        }
    }
}
