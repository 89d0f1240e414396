// Stand-in for Unity's pictures, renderers, cameras, animator, 2D colliders and audio: textures keep real
// pixels (y = 0 is the bottom row), sprite bounds and camera projections are computed as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public FilterMode filterMode = FilterMode.Bilinear;
        internal Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(new Color(0.804f, 0.804f, 0.804f, 0.804f), width * height).ToArray();
        }

        int Index(int x, int y) => ((y % height + height) % height) * width + ((x % width + width) % width);
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[Index(x, y)] = color; }
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height) throw new ArgumentException("Texture rectangle is out of bounds");
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height) throw new ArgumentException("Texture rectangle is out of bounds");
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        /// <summary>
        /// Does nothing, because there is no GPU copy: SetPixel and SetPixels show at once here,
        /// whereas in Unity they reach rendering only after Apply.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale;
                var size = new Vector3(sprite.rect.width / sprite.pixelsPerUnit * s.x, sprite.rect.height / sprite.pixelsPerUnit * s.y, 0);
                var offset = new Vector3((0.5f - sprite.pivot.x / sprite.rect.width) * size.x, (0.5f - sprite.pivot.y / sprite.rect.height) * size.y, 0);
                return new Bounds(transform.position + offset, size);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main =>
            GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy && !g.isAsset)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Always maps orthographically from the camera position, ignoring the orthographic flag,
        /// the camera's rotation and its viewport rect, whereas Unity uses the camera's full
        /// projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Parameters are kept for any name and no states or transitions run, whereas Unity drives
        /// the controller's state machine with them.
        /// </summary>
        internal readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        internal readonly List<string> triggers = new List<string>();
        public int GetInteger(string name) => integers.TryGetValue(name, out int v) ? v : 0;
        public void SetInteger(string name, int value) => integers[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y), new Vector3(size.x * s.x, size.y * s.y, 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1;
        bool playing;
        float startTime;

        public bool isPlaying => playing && clip != null && (loop || Time.time < startTime + clip.length);
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() => playing = false;
        /// <summary>
        /// Works the same as Stop here, and no sound is played. Unity's Pause keeps the playback
        /// position so that UnPause can resume it.
        /// </summary>
        public void Pause() => playing = false;
    }
}
