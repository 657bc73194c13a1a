// Stand-in for the game engine (UnityEngine): sprites, renderers, text meshes, particles, animator, camera, gizmos (nothing draws).
namespace UnityEngine {
    public class Texture : Object { }

    public sealed class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        // texture may be null: a blank placeholder sprite of rect's pixel size.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public override Bounds bounds {
            get {
                if (sprite == null) return base.bounds;
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.Scale(sprite.bounds.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component {
        bool playing = true, paused;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public void Play() { playing = true; paused = false; }
        public void Pause() => paused = true;
        public void Stop() { playing = false; paused = false; }
    }

    public sealed class Animator : Behaviour { }

    public sealed class Camera : Behaviour {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;
        /// <summary>
        /// When no live camera has the MainCamera tag, this returns any live camera it finds. Unity
        /// returns null in that case.
        /// </summary>
        public static Camera main {
            get {
                Camera any = null;
                foreach (var g in Engine.objects)
                    foreach (var c in g.comps)
                        if (c is Camera cam && cam.live) { if (g.tag == "MainCamera") return cam; any ??= cam; }
                return any;
            }
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w) {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
    }

    public static class Gizmos {
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
