// Stand-in for Unity's Shader (engine stand-in): Find knows the built-in shader names and returns null for others.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Only these names are found; Unity also finds other shaders included in the build.
        /// </summary>
        private static readonly string[] s_BuiltIn =
        {
            "Standard", "Sprites/Default", "UI/Default", "Mobile/Diffuse", "Unlit/Color", "Unlit/Texture", "Unlit/Transparent",
        };

        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (s_Found.TryGetValue(name, out shader))
            {
                return shader;
            }
            if (System.Array.IndexOf(s_BuiltIn, name) < 0)
            {
                return null;
            }
            shader = new Shader();
            shader.name = name;
            s_Found.Add(name, shader);
            return shader;
        }
    }
}
