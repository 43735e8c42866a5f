// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): GameTime, Game, GameComponent, GraphicsDeviceManager.
using System;

namespace Microsoft.Xna.Framework
{
	public class GameTime
	{
		private TimeSpan mElapsed, mTotal;

		public GameTime() { }
		internal GameTime(TimeSpan elapsed, TimeSpan total) { mElapsed = elapsed; mTotal = total; }

		public TimeSpan ElapsedGameTime { get { return mElapsed; } }
		public TimeSpan TotalGameTime { get { return mTotal; } }
	}
}
