// A plain stand-in for the Unity engine, which can't be had here: only the members that the game's
// scripts call, plus what the host that plays the engine's part needs to drive them (the keys of a
// frame, the frame's deltaTime, SendMessage to call a script's Start and Update).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class MonoBehaviour : Object
    {
        /// <summary>
        /// Calls the named method of this script, private ones included, as the engine calls
        /// Start and Update.
        /// </summary>
        public void SendMessage(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, null);
        }
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Transform
    {
        public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource
    {
        public AudioClip clip;

        public void Play()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class JsonUtility
    {
        // Public fields, enums as numbers, as Unity's serializer writes them.
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// min is inclusive and max exclusive; equal bounds give min, and reversed bounds are
        /// swapped.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min > max)
            {
                (min, max) = (max, min);
            }

            return min == max ? min : random.Next(min, max);
        }
    }

    public enum KeyCode
    {
        None,
        Space,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        /// <summary>
        /// The keys pressed and released in the current frame; the host fills and clears them.
        /// </summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(Enum.Parse<KeyCode>(name, true));
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Time
    {
        /// <summary>
        /// Seconds of the current frame; the host sets it.
        /// </summary>
        public static float deltaTime;
    }
}

namespace UnityEngine.UI
{
    public class Image
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    public class Text
    {
        public string text;
    }
}
