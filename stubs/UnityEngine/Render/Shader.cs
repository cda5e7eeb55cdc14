// Stand-in for Unity's UnityEngine.Shader (engine code, not available here): a named asset plus the global shader values, kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
        private static readonly Dictionary<string, Texture> globalTextures = new Dictionary<string, Texture>();

        internal Shader()
        {
        }

        // No shader files here: every name gives a shader of that name.
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globalFloats[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float v;
            return globalFloats.TryGetValue(name, out v) ? v : 0f;
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
            globalTextures[name] = value;
        }

        public static Texture GetGlobalTexture(string name)
        {
            Texture v;
            return globalTextures.TryGetValue(name, out v) ? v : null;
        }
    }
}
