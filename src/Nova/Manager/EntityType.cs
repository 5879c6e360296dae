// Kinds of pooled objects, each parked under its own pool root.
namespace Nova.Manager
{
    public enum EntityType
    {
        UI,
        Resource,
    }
}
