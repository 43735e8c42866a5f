#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// A type of control that renders the stat value in a range of visual primitive
    /// </summary>
    class StatBar : Control
    {
        #region States

        /// <summary>
        /// Adding draws the pending segment in the lighter colour, Removing in the darker one, and
        /// Neither hides it.
        /// </summary>
        public enum StatBarState
        {
            Adding,
            Removing,
            Neither
        }

        #endregion
        #region Fields

        private StatBarState state = StatBarState.Neither;

        private Color primitiveColor, addColor, removeColor;
        private Rectangle        //Rectangles to draw
            rPrimColor,
            rBaseStat,
            rAddRemove;

        private float
            statValue,
            maxStatValue,
            addRemoveStatValue;

        #endregion

        #region Initialization

        public StatBar(float x, float y, float w, float h, float statValue, float maxStatValue, Color primitiveColor)
            : base(x, y, w, h)
        {
            this.primitiveColor = primitiveColor;
            // Pending gains use a half-lightened shade and pending losses a half-darkened shade of
            // the bar colour.
            this.addColor = UIEngine.LightenColor(primitiveColor, 0.5f);
            this.removeColor = UIEngine.DarkenColor(primitiveColor, 0.5f);
            this.statValue = statValue;
            this.maxStatValue = maxStatValue;
        }

        /// <summary>
        /// Draws the StatBar based on a visual primitive
        /// </summary>
        public sealed override void Draw()
        {

            UIEngine.DrawSolidColor(rPrimColor, primitiveColor);

            //Draw the pixels representing the base stat on top
            UIEngine.DrawSolidColor(rBaseStat, primitiveColor);

            //If currently adding, draw the pixels (on top of base stat)
            //that represents added stat
            if (state != StatBarState.Neither)
                UIEngine.DrawSolidColor(rAddRemove,
                    state == StatBarState.Adding ? addColor : removeColor);

        }

        #endregion

        #region Functionality

        /// <summary>
        /// Layout from the bottom up: a width-sized square, a 3-pixel gap, the base stat bar, then
        /// the add/remove segment stacked on top. maxStatValue must be nonzero, since both ratios
        /// divide by it.
        /// </summary>
        protected sealed override void RecalculateControl()
        {
            Vector2 upLeft = Position + Offset;
            int width = (int)this.Size.X;

            //Calculates the proportion of added/removed stat and base stat value to the max stat value
            // A gain is capped by the room left above the stat, a loss by the stat itself.
            float room = state == StatBarState.Adding ? maxStatValue - statValue : statValue;
            float ratio1 = state != StatBarState.Neither ?
                (addRemoveStatValue > room ? room : addRemoveStatValue) / maxStatValue
                : 0;
            // When removing, the pending part is taken off the base bar so the darker segment
            // takes its place instead of growing past it.
            float ratio2 = statValue / maxStatValue - (state == StatBarState.Removing ? ratio1 : 0);

            rPrimColor = new Rectangle((int)upLeft.X, (int)(upLeft.Y + Size.Y - width), width, width);
            rBaseStat = new Rectangle(rPrimColor.X, 0, width, (int)(ratio2 * (Size.Y - width - 3)));
            // Y is set after construction because it depends on the height just computed, so the
            // bar grows upward from the square.
            rBaseStat.Y = rPrimColor.Y - 3 - rBaseStat.Height;

            rAddRemove = new Rectangle(rPrimColor.X, 0, width, (int)(ratio1 * (Size.Y - width - 3)));
            rAddRemove.Y = rBaseStat.Y - rAddRemove.Height;
        }

        #endregion

        #region Properties

        public float MaxStatValue
        {
            get { return maxStatValue; }
            set
            {
                // Lowering the max also pulls the current stat down so the base ratio never
                // exceeds 1.
                maxStatValue = value;
                if (maxStatValue < statValue)
                    statValue = maxStatValue;

                RecalculateControl();
            }
        }

        public float StatValue
        {
            get { return statValue; }
            set
            {
                // Every setter rebuilds the rectangles, so Draw always uses the layout for the
                // latest values.
                statValue = value;
                RecalculateControl();
            }
        }

        public float AddRemoveStatValue
        {
            get { return addRemoveStatValue; }
            set
            {
                addRemoveStatValue = value;
                RecalculateControl();
            }
        }

        public StatBarState State
        {
            get { return state; }
            set
            {
                state = value;
                RecalculateControl();
            }
        }

        #endregion
    }
}
