// Stand-in for Unity's Animator (engine stand-in): a component that can be enabled or disabled; nothing animates.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
