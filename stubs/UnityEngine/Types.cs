// Stand-in for the Unity engine, not the engine itself: the plain types that the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    // Mass 1, no gravity: a force acts for one physics step.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public void AddForce(Vector2 force) =>
            velocity = new Vector2(velocity.x + force.x * Engine.Step, velocity.y + force.y * Engine.Step);
    }

    // A box of the given size centred on the object.
    public class Collider2D : Component
    {
        public Vector2 size;

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class Animator : Component
    {
        public Dictionary<string, bool> flags = new();
        public void SetBool(string name, bool value) => flags[name] = value;
        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.flags = new(flags);
            return copy;
        }
    }

    // Plays nothing: what would be heard goes to Engine.Log.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip clip) => Engine.Log("sound " + clip.name);
        public void Play() => Engine.Log("music " + clip.name);
        public void Stop() { }
    }

    public class AudioClip : Object { public AudioClip(string name) : base(name) { } }

    public class Sprite : Object { public Sprite(string name) : base(name) { } }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? (int)v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) ? (float)v : 0;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 s per frame, where Unity gives the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Engine.Step;
    }

    public static class Random
    {
        static readonly System.Random source = new();
        public static float Range(float min, float max) => min + (max - min) * source.Next(0x1000001) / 0x1000000;
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Input
    {
        internal static bool down;
        /// <summary>
        /// Only Fire1 is known, and it is down only in the frame after a tap. Unity reads the
        /// buttons set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down && buttonName == "Fire1";
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the actual window size.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Engine.Log("warning: " + message);
        public static void LogError(object message) => Engine.Log("error: " + message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
}
