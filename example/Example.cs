using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The program's start, doing the engine's part: loads the scene the scripts expect, then runs
/// frames of simulated time on typed lines.
/// </summary>
public static class Example {
    // one frame of simulated time
    public const float FrameTime = 1.0f / 60.0f;

    // typed words and the keys they press
    private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
        { "a", KeyCode.A }, { "s", KeyCode.S }, { "g", KeyCode.G }, { "h", KeyCode.H },
        { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
    };

    public static GameObject Sword;
    public static GameObject Droid;

    public static void Load() {
        Engine.Clear();
        new GameObject("Main Camera", "MainCamera").AddComponent<Camera>();

        Sword = new GameObject("Lightsaber");
        GiveClips(Sword.AddComponent<LightsaberBehavior>());
        new GameObject("Hilt", "Hilt").AddComponent<Renderer>();
        foreach (string tag in new[] { "Blade1", "Blade2" }) {
            GameObject blade = new GameObject(tag, tag);
            blade.transform.localScale = Vector3.zero;
            blade.AddComponent<Renderer>();
            blade.AddComponent<BladeBehavior>();
        }

        // the bullet prefab is an asset, not a part of the scene
        GameObject bullet = new GameObject("LaserBullet");
        bullet.AddComponent<Rigidbody>();
        GameObject.scene.Remove(bullet);

        // the droid's own object is its green sphere; it places itself
        Droid = new GameObject("TrainingDroid", "GreenSphere");
        GiveClips(Droid.AddComponent<TrainingDroidBehavior>()).laserBullet = bullet;
    }

    // an AudioSource, and a blank clip named after each clip field
    private static T GiveClips<T>(T behaviour) where T : MonoBehaviour {
        behaviour.gameObject.AddComponent<AudioSource>();
        foreach (FieldInfo field in typeof(T).GetFields().Where(field => field.FieldType == typeof(AudioClip))) {
            field.SetValue(behaviour, new AudioClip { name = field.Name });
        }
        return behaviour;
    }

    public static void Run(float seconds) {
        int frames = (int)Math.Round(seconds / FrameTime);
        for (int frame = 0; frame < frames; frame++) {
            Engine.Frame(FrameTime);
        }
    }

    // the sword's turn about the view axis, in degrees
    public static float Angle() {
        Quaternion rotation = Sword.transform.rotation;
        return (float)(Math.Atan2(rotation.z, rotation.w) * 360.0 / Math.PI);
    }

    public static string Status() {
        string hilt = GameObject.FindWithTag("Hilt").renderer.enabled ? "shown" : "hidden";
        float one = GameObject.FindWithTag("Blade1").transform.localScale.y;
        float two = GameObject.FindWithTag("Blade2").transform.localScale.y;
        int bullets = GameObject.scene.Count(found => found.GetComponent<Rigidbody>() != null);
        return $"t={Time.time:F2}s hilt {hilt}, blades {one:F2} {two:F2}, angle {Angle():F1}, droid {Droid.transform.position}, bullets {bullets}";
    }

    public static void Main() {
        Load();
        Run(FrameTime);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null) {
            string word = line.Trim().ToLowerInvariant();
            if (keys.TryGetValue(word, out KeyCode key)) {
                Input.PressKey(key);
                Run(FrameTime);
            } else if (float.TryParse(word, out float seconds)) {
                Run(seconds);
            } else {
                Console.WriteLine("usage: a, s, g, h, left, right or a number of seconds");
            }
            Console.WriteLine(Status());
        }
    }
}
