// Stands in for the Unity engine's rendering: renderers, materials, shaders, textures, meshes,
// cameras, lights, lightmaps, particles, text meshes and the immediate-mode GUI. They hold what is
// set on them and draw nothing; the camera's projections compute for real.
using System.Collections.Generic;

namespace UnityEngine {
    public class Shader : Object {
        public static Shader Find(string name) {
            // Gives a new shader for any name, even one no shader has, unlike Unity, which returns
            // null when it finds no shader by that name.
            return new Shader { name = name };
        }
    }

    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) {
            this.shader = shader;
            renderQueue = -1;
        }

        public Material(Material source) {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; }

        public Color color {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture {
            get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

        public Color GetColor(string propertyName) {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        public float GetFloat(string propertyName) {
            float f;
            return floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }

    public class Texture : Object {
        public int width { get; internal set; }

        public int height { get; internal set; }
    }

    public class Texture2D : Texture {
    }

    public class RenderTexture : Texture {
        bool created;

        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }

        public bool generateMips { get; set; }

        public bool useMipMap { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) {
            // Always builds a new texture, unlike Unity, which can hand back a matching temporary
            // texture that was released earlier.
            RenderTexture texture = new RenderTexture(width, height, depthBuffer);
            texture.created = true;
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp) {
            temp.created = false;
        }

        public bool IsCreated() { return created; }

        public void Release() { created = false; }

        public void DiscardContents() { }
    }

    public class Mesh : Object {
        public Vector3[] vertices { get; set; }

        public Vector3[] normals { get; set; }

        public Vector2[] uv { get; set; }

        public int[] triangles { get; set; }

        public Bounds bounds { get; private set; }

        // The box around the vertices.
        public void RecalculateBounds() {
            if (vertices == null || vertices.Length == 0) {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (Vector3 v in vertices) {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public int lightmapIndex { get; set; } = -1;

        // Nothing is drawn, so no camera sees it.
        public bool isVisible { get { return false; } }

        public Material sharedMaterial {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new Material[] { value }; }
        }

        public Material material {
            // Returns the shared material itself, unlike Unity, which gives this renderer its own
            // copy on first read so that edits reach no other renderer.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material[] materials {
            // Hands back the stored array itself, so writes into it change the renderer, unlike
            // Unity, which returns a new array of this renderer's own material copies.
            get { return m_Materials; }
            set { m_Materials = value; }
        }

        // The world box around the mesh, if the object has one.
        public Bounds bounds {
            get {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = filter.mesh.bounds;
                // Scales the mesh box by lossyScale and ignores rotation, unlike Unity, which
                // gives the axis-aligned box around the turned mesh, so a mesh turned 90 degrees
                // keeps its unturned box here.
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(transform.lossyScale, local.size));
            }
        }
    }

    public class MeshRenderer : Renderer {
    }

    public class ParticleSystemRenderer : Renderer {
    }

    // Emits nothing; it only keeps whether it was told to play.
    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public bool IsAlive() { return isPlaying; }
    }

    public class Camera : Behaviour {
        public float depth { get; set; }

        public float fieldOfView { get; set; } = 60f;

        public bool isOrthoGraphic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture { get; set; }

        public float aspect {
            get { return Screen.width * rect.width / (Screen.height * rect.height); }
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>()) {
                    if (camera.enabled && camera.tag == "MainCamera") return camera;
                }
                return null;
            }
        }

        public void Render() { }

        // Half the height and half the width of the view at the given distance.
        void HalfExtents(float distance, out float halfWidth, out float halfHeight) {
            halfHeight = isOrthoGraphic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfWidth, halfHeight;
            HalfExtents(local.z, out halfWidth, out halfHeight);
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            float halfWidth, halfHeight;
            HalfExtents(position.z, out halfWidth, out halfHeight);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        // The direction of the ray from the camera through a viewport point (x and y from 0 to 1).
        public Ray ViewportPointToRay(Vector3 position) {
            if (isOrthoGraphic) return new Ray(transform.rotation * Vector3.forward);
            return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = rect;
            return new Vector3((r.x + v.x * r.width) * Screen.width, (r.y + v.y * r.height) * Screen.height, v.z);
        }
    }

    public class Light : Behaviour {
    }

    public class LightmapData {
        public Texture2D lightmapFar { get; set; }
    }

    public static class LightmapSettings {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public static class Graphics {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
    }

    public class TextMesh : Component {
        public string text { get; set; }
    }

    public class GUIElement : Behaviour {
    }

    public class GUIText : GUIElement {
        public string text { get; set; }

        public Material material { get; set; } = new Material((Shader)null);
    }

    public class GUIContent {
        /// <summary>
        /// The text is dropped, unlike Unity's GUIContent, which keeps it in its text field.
        /// </summary>
        public GUIContent(string text) { }
    }

    // Nothing is drawn and no button is ever pressed.
    public static class GUI {
        public static void Label(Rect position, string text) { }

        public static bool Button(Rect position, string text) { return false; }
    }

    // There is no system clipboard: Copy copies nowhere.
    public class TextEditor {
        public GUIContent content { get; set; } = new GUIContent("");

        public void SelectAll() { }

        public void Copy() { }
    }
}
