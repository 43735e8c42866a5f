/*
 * Nine grid placements numbered row by row from top left, then None as value nine.
 */
namespace Alnetix.UI.Controls
{
    enum ContentAlignment
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
        None = 9
    }
}
