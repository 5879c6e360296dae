// Shapes of generated room rectangles.
namespace GameConfig
{
    public enum RectangleType
    {
        RectangleType_CommonRectangle,
        RectangleType_RegularRectangle,
        RectangleType_IrregularRectangle,
        RectangleType_RandomObstacleRectangle,
    }
}
