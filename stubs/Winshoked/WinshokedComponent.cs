// Stand-in for Bnoerj.Winshoked: the component that turns off Windows' accessibility shortcut keys; here it does nothing.
using Microsoft.Xna.Framework;

namespace Bnoerj.Winshoked
{
	public class WinshokedComponent : GameComponent
	{
		public WinshokedComponent(Game game) : base(game) { }

		/// <summary>
		/// Changes nothing; no shortcut keys are touched.
		/// </summary>
		public bool DisableAccessibilityShortcutKeys { set { } }
	}
}
