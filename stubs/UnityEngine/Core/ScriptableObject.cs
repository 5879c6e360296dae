// Stand-in for Unity's ScriptableObject (engine stand-in): data assets that Resources loads from their text form.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
