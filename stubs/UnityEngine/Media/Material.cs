// Stand-in for Unity's Material (engine stand-in): a shader and named float/colour properties that are stored; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader;

        /// <summary>
        /// Unlike Unity, nothing reads these back; only the copy constructor carries them to a new
        /// material.
        /// </summary>
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }
}
