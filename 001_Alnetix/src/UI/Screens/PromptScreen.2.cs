using System.Runtime.CompilerServices;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Alnetix.UI.Controls;
using Alnetix.Sound;

namespace Alnetix.UI.Screens
{
    enum DialogResult
    {
        /// <summary>
        /// Cancel = 0 makes it the default result.
        /// </summary>
        Cancel = 0,
        Yes = 1,
        No = 2
    }
    enum DialogStyle
    {
        /// <summary>
        /// YesNo = 0 is the default style.
        /// </summary>
        YesNo = 0,
        YesNoCancel = 1
    }

    delegate void ScreenClosedEventHandler(Screen screen);
    delegate void ScreenClosingEventHandler(Screen screen);
}
