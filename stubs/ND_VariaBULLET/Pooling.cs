// Replacement for ND_VariaBULLET pooling interfaces: a bullet that can be handed back to its pooler.
namespace ND_VariaBULLET
{
    public interface IPooler
    {
    }

    public interface IRePoolable
    {
        void RePool(IPooler poolingScript);
    }
}
