// Stand-in for the Unity engine (UnityEngine): game objects, components and assets, with no drawing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only the flag changes here: behaviours on the object still get Update and FixedUpdate,
        /// which Unity stops for an inactive object.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        // As in the engine, a behaviour's Awake runs as soon as it is added.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
                PlayerLoop.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T)
                    return (T)component;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) { PlayerLoop.StartCoroutine(routine); }
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture;
        public Color color = new Color(1, 1, 1, 1);

        public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 offset;
            offsets.TryGetValue(name, out offset);
            return offset;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = new Color(1, 1, 1, 1);
        public TextAnchor anchor;
        public float characterSize = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// A source stays playing once started here, because no clip time passes; in Unity,
        /// isPlaying turns false when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
