/*
 * Picks among three cursor kinds: Arrow, Reticle and None.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI
{
    enum CursorType
    {
        Arrow = 0, Reticle = 1, None = 2
    }
}
