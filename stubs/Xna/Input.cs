// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): keyboard and mouse state.
// Keyboard.GetState asks the system for the keys held right now (GetAsyncKeyState on Windows, the X server's
// key map elsewhere), so it sees keys held in any window of the program from the first press on. A message filter
// also notes the key and mouse button messages the program's windows receive, so a short tap or click is reported
// by at least one GetState.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WF = System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
	/// <summary>Key codes; the values are the Windows virtual-key codes (= Windows Forms Keys).</summary>
	public enum Keys
	{
		None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Escape = 27, Space = 32,
		PageUp = 33, PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40,
		PrintScreen = 44, Insert = 45, Delete = 46,
		D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
		A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftWindows = 91, RightWindows = 92, Apps = 93,
		NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
		Multiply = 106, Add = 107, Subtract = 109, Decimal = 110, Divide = 111,
		F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15, F16, F17, F18, F19, F20, F21, F22, F23, F24,
		NumLock = 144, Scroll = 145,
		LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
		OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191, OemTilde = 192,
		OemOpenBrackets = 219, OemPipe = 220, OemCloseBrackets = 221, OemQuotes = 222
	}

	public enum ButtonState { Released, Pressed }

	public struct KeyboardState
	{
		private Keys[] mKeys;

		internal KeyboardState(Keys[] keys) { mKeys = keys; }

		public bool IsKeyDown(Keys key) { return mKeys != null && Array.IndexOf(mKeys, key) >= 0; }
		public Keys[] GetPressedKeys() { return mKeys ?? new Keys[0]; }
	}

	public static class Keyboard
	{
		private static Filter gFilter;
		/// <summary>Keys pressed (as key messages tell) since the last GetState.</summary>
		private static readonly HashSet<Keys> gSeen = new HashSet<Keys>();

		/// <summary>Notes key down and mouse button down (incl. double-click) messages of every window of the program.</summary>
		private class Filter : WF.IMessageFilter
		{
			public bool PreFilterMessage(ref WF.Message m)
			{
				if (m.Msg == 0x100 || m.Msg == 0x104)
					gSeen.Add((Keys)(int)m.WParam);
				else if (m.Msg == 0x201 || m.Msg == 0x203)
					Mouse.gClicked |= WF.MouseButtons.Left;
				else if (m.Msg == 0x204 || m.Msg == 0x206)
					Mouse.gClicked |= WF.MouseButtons.Right;
				else if (m.Msg == 0x207 || m.Msg == 0x209)
					Mouse.gClicked |= WF.MouseButtons.Middle;
				return false;
			}
		}

		/// <summary>Starts noting key and button messages (Game.Run calls it; else the first GetState does).</summary>
		internal static void Hook()
		{
			if (gFilter == null)
				WF.Application.AddMessageFilter(gFilter = new Filter());
		}

		private static readonly Keys[] gAll = (Keys[])Enum.GetValues(typeof(Keys));
		private static readonly bool gWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		private static IntPtr gDisplay;
		private static Keys[] gCodeToKey; // X key code -> Keys

		[DllImport("user32")] private static extern short GetAsyncKeyState(int vKey);
		[DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11")] private static extern int XQueryKeymap(IntPtr display, byte[] keys);
		[DllImport("libX11")] private static extern IntPtr XKeycodeToKeysym(IntPtr display, byte keycode, int index);
		[DllImport("libX11")] private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
		[DllImport("libX11")] private static extern int XFlush(IntPtr display);

		/// <summary>Gives the window the X input focus, as a window manager does for a new window (none may run).</summary>
		internal static void Focus(WF.Control window)
		{
			if (gWindows)
				return;
			if (gCodeToKey == null)
				OpenX();
			if (gDisplay == IntPtr.Zero)
				return;
			XSetInputFocus(gDisplay, window.Handle, 1, IntPtr.Zero);
			XFlush(gDisplay);
		}

		public static KeyboardState GetState()
		{
			Hook();
			List<Keys> down = new List<Keys>();
			if (gWindows)
			{
				foreach (Keys k in gAll)
					if (k != Keys.None && (GetAsyncKeyState((int)k) & 0x8000) != 0)
						down.Add(k);
			}
			else
			{
				if (gCodeToKey == null)
					OpenX();
				byte[] map = new byte[32];
				if (gDisplay != IntPtr.Zero)
					XQueryKeymap(gDisplay, map);
				for (int code = 8; code < 256; code++)
					if ((map[code >> 3] & (1 << (code & 7))) != 0 && gCodeToKey[code] != Keys.None && !down.Contains(gCodeToKey[code]))
						down.Add(gCodeToKey[code]);
			}
			// Keys pressed since the last call; generic Shift/Control/Alt count as the left one unless a side is down.
			foreach (Keys k in gSeen)
			{
				bool modifier = (int)k >= 16 && (int)k <= 18;
				Keys key = modifier ? Keys.LeftShift + 2 * ((int)k - 16) : k;
				if (Enum.IsDefined(typeof(Keys), key) && key != Keys.None && !down.Contains(key) && !(modifier && down.Contains(key + 1)))
					down.Add(key);
			}
			gSeen.Clear();
			return new KeyboardState(down.ToArray());
		}

		private static void OpenX()
		{
			gCodeToKey = new Keys[256];
			gDisplay = XOpenDisplay(IntPtr.Zero);
			if (gDisplay == IntPtr.Zero)
				return;
			for (int code = 8; code < 256; code++)
				gCodeToKey[code] = FromKeySym((int)XKeycodeToKeysym(gDisplay, (byte)code, 0));
		}

		/// <summary>X keysym (unshifted) to the virtual-key code.</summary>
		private static Keys FromKeySym(int s)
		{
			if (s >= 'a' && s <= 'z') return (Keys)(s - 32);
			if (s >= '0' && s <= '9' || s == ' ') return (Keys)s;
			if (s >= 0xffbe && s <= 0xffd5) return Keys.F1 + (s - 0xffbe);
			if (s >= 0xffb0 && s <= 0xffb9) return Keys.NumPad0 + (s - 0xffb0);
			if (s >= 0xff50 && s <= 0xff57) return new[] { Keys.Home, Keys.Left, Keys.Up, Keys.Right, Keys.Down, Keys.PageUp, Keys.PageDown, Keys.End }[s - 0xff50];
			if (s >= 0xffe1 && s <= 0xffec)
				return new[] { Keys.LeftShift, Keys.RightShift, Keys.LeftControl, Keys.RightControl, Keys.CapsLock, Keys.None, Keys.None, Keys.None,
					Keys.LeftAlt, Keys.RightAlt, Keys.LeftWindows, Keys.RightWindows }[s - 0xffe1];
			switch (s)
			{
				case 0xff08: return Keys.Back;
				case 0xff09: return Keys.Tab;
				case 0xff0d: case 0xff8d: return Keys.Enter;
				case 0xff13: return Keys.Pause;
				case 0xff14: return Keys.Scroll;
				case 0xff1b: return Keys.Escape;
				case 0xff61: return Keys.PrintScreen;
				case 0xff63: return Keys.Insert;
				case 0xff67: return Keys.Apps;
				case 0xff7f: return Keys.NumLock;
				case 0xffff: return Keys.Delete;
				case 0xffaa: return Keys.Multiply;
				case 0xffab: return Keys.Add;
				case 0xffad: return Keys.Subtract;
				case 0xffae: return Keys.Decimal;
				case 0xffaf: return Keys.Divide;
				case 0xfe03: return Keys.RightAlt; // AltGr
				case ';': return Keys.OemSemicolon;
				case '=': return Keys.OemPlus;
				case ',': return Keys.OemComma;
				case '-': return Keys.OemMinus;
				case '.': return Keys.OemPeriod;
				case '/': return Keys.OemQuestion;
				case '`': return Keys.OemTilde;
				case '[': return Keys.OemOpenBrackets;
				case '\\': return Keys.OemPipe;
				case ']': return Keys.OemCloseBrackets;
				case '\'': return Keys.OemQuotes;
			}
			return Keys.None;
		}
	}

	public struct MouseState
	{
		public int X, Y, ScrollWheelValue;
		public ButtonState LeftButton, MiddleButton, RightButton;
	}

	public static class Mouse
	{
		/// <summary>The game window (set by Game.Run); positions are in its client coordinates.</summary>
		internal static WF.Control gWindow;
		/// <summary>Wheel total since start, summed from the game window's MouseWheel events.</summary>
		internal static int gWheel;
		/// <summary>Buttons pressed since the last GetState, so a short click is seen as pressed once.</summary>
		internal static WF.MouseButtons gClicked;

		public static MouseState GetState()
		{
			System.Drawing.Point p = WF.Cursor.Position;
			if (gWindow != null && !gWindow.IsDisposed)
				p = gWindow.PointToClient(p);
			Keyboard.Hook();
			WF.MouseButtons b = WF.Control.MouseButtons | gClicked;
			gClicked = WF.MouseButtons.None;
			MouseState s = new MouseState();
			s.X = p.X;
			s.Y = p.Y;
			s.ScrollWheelValue = gWheel;
			s.LeftButton = (b & WF.MouseButtons.Left) != 0 ? ButtonState.Pressed : ButtonState.Released;
			s.MiddleButton = (b & WF.MouseButtons.Middle) != 0 ? ButtonState.Pressed : ButtonState.Released;
			s.RightButton = (b & WF.MouseButtons.Right) != 0 ? ButtonState.Pressed : ButtonState.Released;
			return s;
		}

		public static void SetPosition(int x, int y)
		{
			System.Drawing.Point p = new System.Drawing.Point(x, y);
			if (gWindow != null && !gWindow.IsDisposed)
				p = gWindow.PointToScreen(p);
			WF.Cursor.Position = p;
		}
	}
}
