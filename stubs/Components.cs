// Stand-in for the Unity engine (UnityEngine): renderers, sprites, animator, camera, 2D physics
// and audio. Rendering records state only.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the size from the PNG header; false when the data is not a PNG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only a PNG is accepted, and only its width and height are read, with no pixels kept;
            // Unity's LoadImage also decodes JPG data and the pixels.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit = 100f;

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot is ignored, so Sprite.bounds is always centred on the origin; in Unity the
            // pivot offsets the bounds.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material sharedMaterial;

        public Material material
        {
            get { return sharedMaterial ?? (sharedMaterial = new Material()); }
            set { sharedMaterial = value; }
        }

        public virtual Bounds bounds
        {
            // A plain renderer is a point of zero size here, while Unity's bounds cover the
            // rendered geometry.
            get { return new Bounds(transform.position, Vector3.zero); }
        }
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
                return new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count > value) positions.RemoveAt(positions.Count - 1);
                while (positions.Count < value) positions.Add(Vector3.zero);
            }
        }

        public void SetPositions(Vector3[] points)
        {
            for (int i = 0; i < points.Length && i < positions.Count; i++) positions[i] = points[i];
        }
    }

    /// <summary>
    /// Records the triggers set and the state last played.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        public string currentState;
        public bool playing;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            playing = true;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
            playing = true;
        }

        public void StopPlayback()
        {
            playing = false;
        }
    }

    /// <summary>
    /// Screen units are world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + (Vector3)offset, Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// With a zero direction: the active collider under the point, the last made one first.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            Vector3 point = new Vector3(origin.x, origin.y, 0);
            // Direction and distance are ignored, so any ray finds only a collider at its origin;
            // Unity casts along the direction.
            Collider2D hit = Engine.LiveComponents(typeof(Collider2D)).Cast<Collider2D>()
                .LastOrDefault(c => c.enabled && Contains2D(c.bounds, point));
            return new RaycastHit2D { collider = hit, point = origin };
        }

        static bool Contains2D(Bounds bounds, Vector3 point)
        {
            return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Engine.PlayedSounds.Add(clip.name);
            Debug.Log("[Sound] " + clip.name);
        }
    }
}
