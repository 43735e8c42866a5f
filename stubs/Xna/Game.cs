// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): GameTime, Game, GameComponent, GraphicsDeviceManager.
// Game.Run shows a Windows Forms window that paints the device's back buffer, and runs Update and Draw at
// TargetElapsedTime in a loop that handles the window messages (Application.DoEvents) until Exit or the window closes.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
	public class GameTime
	{
		internal GameTime(TimeSpan elapsed) { ElapsedGameTime = elapsed; }

		public TimeSpan ElapsedGameTime { get; private set; }
	}

	public class GameComponent : IDisposable
	{
		public GameComponent(Game game) { }

		public virtual void Initialize() { }
		public virtual void Update(GameTime gameTime) { }
		public virtual void Dispose() { }
	}

	public sealed class GameComponentCollection : Collection<GameComponent> { }

	public sealed class GameWindow
	{
		private readonly Form mForm;

		internal GameWindow(Form form) { mForm = form; }

		public string Title { set { mForm.Text = value; } }
	}

	/// <summary>The game window: shows the back buffer as it was after the last Draw.</summary>
	internal sealed class GameForm : Form
	{
		internal GraphicsDevice mDevice;

		public GameForm()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(800, 600);
			MouseWheel += delegate(object s, MouseEventArgs e) { Mouse.gWheel += e.Delta; };
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (mDevice != null && mDevice.mBackBuffer != null)
				e.Graphics.DrawImageUnscaled(mDevice.mBackBuffer, 0, 0);
			else
				e.Graphics.Clear(System.Drawing.Color.Black);
		}
	}

	public class Game : IDisposable
	{
		internal readonly GameForm mForm = new GameForm();
		internal GraphicsDeviceManager mGraphicsManager;
		private bool mExit;

		public Game()
		{
			Components = new GameComponentCollection();
			Content = new ContentManager(null);
			Window = new GameWindow(mForm);
			IsFixedTimeStep = true;
			TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
			mForm.FormClosed += delegate { mExit = true; };
		}

		public GameComponentCollection Components { get; private set; }
		public ContentManager Content { get; set; }
		public GameWindow Window { get; private set; }
		public GraphicsDevice GraphicsDevice { get { return mGraphicsManager == null ? null : mGraphicsManager.GraphicsDevice; } }
		/// <summary>True while the game window is the active window.</summary>
		public bool IsActive { get { return Form.ActiveForm == mForm; } }
		public bool IsFixedTimeStep { get; set; }
		public TimeSpan TargetElapsedTime { get; set; }

		/// <summary>Changes nothing: the system cursor stays visible, since the stand-in draws no sprite cursor.</summary>
		public bool IsMouseVisible { set { } }

		public void Exit() { mExit = true; }

		public void Run()
		{
			if (mGraphicsManager != null)
				mGraphicsManager.CreateDevice();
			Mouse.gWindow = mForm;
			Keyboard.Hook();
			mForm.Show();
			Application.DoEvents();
			Initialize();
			mForm.Activate();
			Keyboard.Focus(mForm);

			Stopwatch clock = Stopwatch.StartNew();
			TimeSpan last = TimeSpan.Zero, next = TimeSpan.Zero;
			while (!mExit)
			{
				Application.DoEvents();
				TimeSpan now = clock.Elapsed;
				if (mExit || mForm.IsDisposed)
					break;
				if (IsFixedTimeStep && now < next)
				{
					Thread.Sleep(1);
					continue;
				}
				GameTime time = new GameTime(IsFixedTimeStep ? TargetElapsedTime : now - last);
				last = now;
				// A fixed step catches up by at most a few Updates; beyond that, time is dropped.
				for (int i = 0; i < 5 && (now >= next || !IsFixedTimeStep) && !mExit; i++, next += TargetElapsedTime)
				{
					Update(time);
					if (!IsFixedTimeStep)
						break;
				}
				if (now >= next)
					next = now + TargetElapsedTime;
				if (mExit)
					break;
				Draw(time);
				if (!mForm.IsDisposed)
				{
					mForm.Invalidate();
					mForm.Update();
				}
			}

			UnloadContent();
			if (!mForm.IsDisposed)
				mForm.Close();
		}

		/// <summary>Initializes the components, then calls LoadContent.</summary>
		protected virtual void Initialize()
		{
			foreach (GameComponent c in Components)
				c.Initialize();
			LoadContent();
		}

		protected virtual void LoadContent() { }
		protected virtual void UnloadContent() { }

		protected virtual void Update(GameTime gameTime)
		{
			foreach (GameComponent c in Components)
				c.Update(gameTime);
		}

		protected virtual void Draw(GameTime gameTime) { }

		public void Dispose()
		{
			foreach (GameComponent c in Components)
				c.Dispose();
			if (GraphicsDevice != null)
				GraphicsDevice.Dispose();
			mForm.Dispose();
		}
	}

	public class GraphicsDeviceManager
	{
		private readonly Game mGame;

		public GraphicsDeviceManager(Game game)
		{
			mGame = game;
			game.mGraphicsManager = this;
			PreferredBackBufferWidth = 800;
			PreferredBackBufferHeight = 600;
		}

		public GraphicsDevice GraphicsDevice { get; private set; }
		public bool SynchronizeWithVerticalRetrace { set { } }
		public bool PreferMultiSampling { set { } }
		public int PreferredBackBufferWidth { get; set; }
		public int PreferredBackBufferHeight { get; set; }
		/// <summary>Full screen is a borderless window at the screen's corner (the display mode is not changed).</summary>
		public bool IsFullScreen { get; set; }

		internal void CreateDevice()
		{
			GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
			mGame.mForm.mDevice = GraphicsDevice;
			ApplyChanges();
		}

		/// <summary>Sizes the back buffer and the window's client area to the preferred size.</summary>
		public void ApplyChanges()
		{
			if (GraphicsDevice == null)
				return;
			GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
			Form form = mGame.mForm;
			form.FormBorderStyle = IsFullScreen ? FormBorderStyle.None : FormBorderStyle.FixedSingle;
			form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
			if (IsFullScreen)
				form.Location = System.Drawing.Point.Empty;
		}
	}
}
