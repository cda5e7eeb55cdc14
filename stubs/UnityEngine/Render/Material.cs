// Stand-in for Unity's UnityEngine.Material (engine code, not available here): keeps colours, floats, textures and vectors by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // Colours and vectors share one store, as in Unity (both are 4-component properties).
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // The renderer this material was copied for (Renderer.material), if any.
        internal Renderer owner;

        internal Material()
            : this((Shader)null)
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            SetColor("_Color", Color.white);
            mainTextureScale = new Vector2(1f, 1f);
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Vector4> pair in source.vectors)
            {
                vectors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, float> pair in source.floats)
            {
                floats[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, Texture> pair in source.textures)
            {
                textures[pair.Key] = pair.Value;
            }
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>
        /// Here mainTextureOffset and mainTextureScale are plain values kept apart from the texture
        /// store. In Unity they are the offset and tiling of the "_MainTex" texture property, the
        /// same values as GetTextureOffset("_MainTex") and GetTextureScale("_MainTex").
        /// </summary>
        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; }

        public void SetColor(string name, Color value)
        {
            vectors[name] = new Vector4(value.r, value.g, value.b, value.a);
        }

        public Color GetColor(string name)
        {
            Vector4 v;
            return vectors.TryGetValue(name, out v) ? new Color(v.x, v.y, v.z, v.w) : new Color(0f, 0f, 0f, 0f);
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return vectors.TryGetValue(name, out v) ? v : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture v;
            return textures.TryGetValue(name, out v) ? v : null;
        }
    }
}
