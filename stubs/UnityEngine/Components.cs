// Stand-in for the Unity engine's built-in components (colliders, meshes and renderers, Rigidbody,
// Camera, LensFlare, Animator, AudioSource, CanvasGroup, UI Text and Image): they hold their values.
// Not Unity's code; nothing is drawn or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Whether a world point lies in the box: position + center, size times scale, axis-aligned.</summary>
        internal bool Contains(Vector3 p)
        {
            Vector3 c = transform.position + center, half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return Mathf.Abs(p.x - c.x) <= Mathf.Abs(half.x) && Mathf.Abs(p.y - c.y) <= Mathf.Abs(half.y)
                && Mathf.Abs(p.z - c.z) <= Mathf.Abs(half.z);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
    }

    public class LensFlare : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public int plays;
        public void Play() => plays++;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetBool(string name, bool value) => bools[name] = value;

        internal override Component Clone()
        {
            var a = (Animator)base.Clone();
            a.bools = new Dictionary<string, bool>(bools);
            return a;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color color) => colors[name] = color;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public override string ToString() => name + " {" + string.Join(", ", colors.Select(c => c.Key + " " + c.Value)) + "}";
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// Unity's material getter gives a copy of the shared material, while this stub makes a
        /// new, empty Material named like the renderer on first use.
        /// </summary>
        Material _material;
        public bool enabled = true;
        /// <summary>This renderer's own material.</summary>
        public Material material { get => _material ??= new Material { name = name }; set => _material = value; }
        /// <summary>The material it shares; in this stand-in the same one.</summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public override string ToString() => "vertices [" + string.Join(", ", vertices) + "], triangles [" + string.Join(", ", triangles) + "]";

        /// <summary>Appends each piece's vertices moved by its matrix, and its triangles renumbered.</summary>
        public void CombineMeshes(CombineInstance[] pieces)
        {
            // Appending keeps what the mesh held before, whereas Unity's CombineMeshes replaces
            // the mesh's contents with the pieces.
            foreach (CombineInstance p in pieces)
            {
                int first = vertices.Length;
                vertices = vertices.Concat(p.mesh.vertices.Select(v => p.transform.MultiplyPoint3x4(v))).ToArray();
                triangles = triangles.Concat(p.mesh.triangles.Select(i => i + first)).ToArray();
            }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }
}
