// One load's result: the loader id and the loaded asset (dynamic, so callers assign or cast it as they need).
namespace Nova.Manager
{
    public class LoadData
    {
        public int loaderId;
        public dynamic assets;
    }
}
