// Stands in for Unity's rendering, text mesh, font, particle and audio types: Renderer, SpriteRenderer, Sprite,
// TrailRenderer, TextMesh, Font, CharacterInfo, Mesh, MeshFilter, MeshRenderer, Material, ParticleSystem,
// AudioSource, AudioClip. Nothing is drawn or heard; the types keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }   // Unity has only Sprite.Create; a plain one for the host
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class TrailRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        Vector2[] uvs = new Vector2[0];

        // Like Unity, the arrays are copied in and out.
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public struct CharacterInfo
    {
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public int advance { get; set; }
        public Vector2 uvBottomLeft { get; set; }
        public Vector2 uvBottomRight { get; set; }
        public Vector2 uvTopLeft { get; set; }
        public Vector2 uvTopRight { get; set; }
    }

    // A dynamic font with plain fixed glyph boxes: every character is size/2 wide and size high, and covers
    // the whole (virtual) font texture.
    public class Font : Object
    {
        public static event Action<Font> textureRebuilt;

        public Material material { get; }
        readonly int size;
        readonly HashSet<char> inTexture = new HashSet<char>();

        Font(string name, int size)
        {
            this.name = name;
            this.size = size;
            material = new Material("Font Material");
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname, size);

        // Adds the characters to the font texture; adding new ones rebuilds it, which raises textureRebuilt.
        public void RequestCharactersInTexture(string characters)
        {
            bool added = false;
            foreach (char ch in characters) added |= inTexture.Add(ch);
            if (added) textureRebuilt?.Invoke(this);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            if (!inTexture.Contains(ch)) { info = default; return false; }
            info = new CharacterInfo
            {
                minX = 0, maxX = size / 2, minY = 0, maxY = size, advance = size / 2,
                uvBottomLeft = new Vector2(0, 0), uvBottomRight = new Vector2(1, 0),
                uvTopLeft = new Vector2(0, 1), uvTopRight = new Vector2(1, 1),
            };
            return true;
        }
    }

    // Plays from its creation (play on awake) and is alive for `duration` seconds of scaled time after it starts.
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        [NonSerialized] float startTime = Time.time;

        bool Playing => Time.time - startTime < duration;

        public bool IsAlive(bool withChildren = true) =>
            Playing || withChildren && GetComponentsInChildren<ParticleSystem>().Any(child => child != this && child.Playing);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }   // Unity has only AudioClip.Create
    }

    // Nothing is heard: Play has no output.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float vol = 1f;

        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }

        public void Play() { }
    }
}
