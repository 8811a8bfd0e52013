// Stands in for the Unity engine (not the engine): maths, time, input, randomness, logging and assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        // Closes the gap by a share that grows with the frame time against smoothTime.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // The incoming currentVelocity is only overwritten, never read, and there is no
            // maxSpeed. Unity's SmoothDamp feeds the velocity passed in back into its spring.
            Vector3 next = Lerp(current, target, 1f - (float)Math.Exp(-2f * Time.deltaTime / smoothTime));
            currentVelocity = (next - current) * (1f / Time.deltaTime);
            return next;
        }

        /// <summary>
        /// Only x and y are printed. Unity's Vector3 prints all three components with fixed
        /// decimals.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public static class Mathf
    {
        public static int Abs(int value) { return Math.Abs(value); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        // The top is excluded.
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
        /// <summary>
        /// NextDouble never reaches 1, so max here, and 1 from value, are never returned. Unity's
        /// float Range and value include the top.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
        public static float value { get { return (float)generator.NextDouble(); } }
    }

    // One fixed step a frame, so that a run repeats.
    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        internal static float time;
    }

    public enum KeyCode
    {
        W, A, S, D, Q, E, Z, F, G, I, Space, Escape, UpArrow, DownArrow, Alpha1, Alpha2, Alpha3, Alpha4
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        // There is no mouse: it rests in the middle of the screen.
        public static Vector3 mousePosition { get { return new Vector3(Camera.width / 2, Camera.height / 2); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Out.WriteLine(message); }
    }

    // Thrown on the use of an object that has been destroyed.
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string name) : base("The object " + name + " has been destroyed.") { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // A blank picture: there is no renderer.
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // Orthographic, looking along z at a screen of width by height pixels.
    public class Camera : Behaviour
    {
        internal const float width = 800f, height = 600f;
        public float orthographicSize = 5f;

        public static Camera main
        {
            // The first camera in the engine's list whose object is active is returned, whatever
            // its tag or enabled flag. Unity's Camera.main looks for an enabled camera tagged
            // MainCamera.
            get { return Engine.components.Find(c => c is Camera && c.gameObject.activeInHierarchy) as Camera; }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / (2f * orthographicSize * width / height) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            return transform.position + new Vector3((v.x - 0.5f) * 2f * orthographicSize * width / height, (v.y - 0.5f) * 2f * orthographicSize, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / width, s.y / height, s.z));
        }
    }
}
