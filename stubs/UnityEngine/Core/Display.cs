// Stand-in for Unity's Display (engine stand-in): one display the size of the screen.
namespace UnityEngine
{
    public class Display
    {
        public static Display[] displays = { new Display() };

        public int systemWidth => Screen.currentResolution.width;
        public int systemHeight => Screen.currentResolution.height;

        public static Vector3 RelativeMouseAt(Vector3 inputMouseCoordinates)
        {
            return new Vector3(inputMouseCoordinates.x, inputMouseCoordinates.y, 0f);
        }
    }
}
