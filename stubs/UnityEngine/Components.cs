// Stand-in for Unity's built-in components and assets (Camera, Animator, AudioSource, ParticleSystem,
// Renderer, CanvasGroup, Material, Sprite, Texture, AudioClip, TextAsset) and the pointer Input:
// each keeps the state its name says; nothing is rendered or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.AllGameObjects())
                {
                    Camera c = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        private float HalfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 local = new Vector3((p.x - 0.5f) * 2 * HalfHeight * aspect, (p.y - 0.5f) * 2 * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(l.z) < 1e-6f) return new Vector3(0.5f, 0.5f, 0);
            return new Vector3(l.x / l.z / (2 * HalfHeight * aspect) + 0.5f, l.y / l.z / (2 * HalfHeight) + 0.5f, l.z);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = "trigger"; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool && (bool)v; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float ? (float)v : 0; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>Blank placeholder art.</summary>
    public class Material : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>The pointer (mouse or one touch), set by the host.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }
        private static bool down;
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        internal static void Set(Vector2 position, bool pressed) { mousePosition = position; down = pressed; }
        internal static void Reset() { Set(new Vector2(0, 0), false); }
    }
}
