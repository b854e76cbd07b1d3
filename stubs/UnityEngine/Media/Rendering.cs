// Plain stand-in for Unity's renderers, materials, textures, sprites, sprite atlases and meshes:
// they keep their values; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public abstract class Texture : Object
    {
        protected internal Texture() { }
        public virtual int width { get; protected set; } = 1;
        public virtual int height { get; protected set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] mPixels;
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        Color[] Pixels => mPixels ??= new Color[width * height];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Unity copies the set pixels to the GPU here; in this stub the body is empty, so the
        /// pixels stay only in memory and nothing is uploaded.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; internal set; }
        /// <summary>
        /// Always the whole texture; Unity gives the sprite's own area, which can be only part of
        /// its texture.
        /// </summary>
        public Rect rect => texture != null ? new Rect(0, 0, texture.width, texture.height) : Rect.zero;
    }

    public class Material : Object
    {
        internal Material() { }
        public Texture mainTexture { get; set; }
    }

    public class Mesh : Object
    {
        /// <summary>Meshes carry no vertices here, so combining keeps nothing.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Unlike Unity, reading mesh gives the shared mesh itself rather than an instanced copy.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        static Material sDefault;
        Material[] mMaterials;

        /// <summary>A renderer starts with the shared default material, as a prefab's renderer has one.</summary>
        public Material[] sharedMaterials
        {
            get
            {
                if (mMaterials == null) { if (!sDefault) sDefault = new Material { name = "Default-Material" }; mMaterials = new[] { sDefault }; }
                return mMaterials.ToArray();
            }
            set => mMaterials = value?.ToArray() ?? new Material[0];
        }

        public Material sharedMaterial
        {
            get => sharedMaterials.FirstOrDefault();
            set { Material[] m = sharedMaterials; if (m.Length == 0) m = new Material[1]; m[0] = value; mMaterials = m; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] mPositions = { Vector3.zero, new Vector3(0, 0, 1) };

        public int positionCount
        {
            get => mPositions.Length;
            set { Vector3[] p = new Vector3[Mathf.Max(0, value)]; System.Array.Copy(mPositions, p, Mathf.Min(p.Length, mPositions.Length)); mPositions = p; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= mPositions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            mPositions[index] = position;
        }

        public Vector3 GetPosition(int index) => mPositions[index];

        public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, mPositions, Mathf.Min(mPositions.Length, positions.Length)); }

        protected internal override void OnCloned(Component source) { base.OnCloned(source); mPositions = (Vector3[])mPositions.Clone(); }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal SpriteAtlas() { }

        /// <summary>A blank sprite named name.</summary>
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}

namespace UnityEngine.Rendering
{
    // The namespace is imported by the game; no type of it is used.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
