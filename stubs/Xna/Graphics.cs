// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): the device, colours, textures, sprite batch, effects and models.
// Only text is drawn (SpriteBatch.DrawString, with System.Drawing onto the back buffer bitmap that the game window
// shows); sprites, models, effects and primitives draw nothing. ResolveBackBuffer copies the back buffer for real.
using System;
using System.Collections.Generic;
using SD = System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum SpriteBlendMode { None, AlphaBlend, Additive }
	public enum SpriteSortMode { Deferred }
	public enum SaveStateMode { SaveState }
	public enum SpriteEffects { None }
	public enum Blend { One = 2, SourceAlpha = 5, InverseSourceAlpha = 6, DestinationAlpha = 7 }
	[Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2 }
	public enum PrimitiveType { PointList = 1, TriangleList = 4 }
	public enum SurfaceFormat { Color = 1 }
	public enum MultiSampleType { None }
	public enum TextureUsage { None }
	public enum ImageFileFormat { Png }
	public enum VertexElementFormat { Single, Vector2, Vector3, Color }
	public enum VertexElementMethod { Default }
	public enum VertexElementUsage { Position, Color, TextureCoordinate, PointSize }

	[Serializable]
	public struct Color
	{
		private byte mR, mG, mB, mA;

		public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
		public Color(byte r, byte g, byte b, byte a) { mR = r; mG = g; mB = b; mA = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { mR = ToByte(r); mG = ToByte(g); mB = ToByte(b); mA = ToByte(a); }
		public Color(Vector3 v) : this(v.X, v.Y, v.Z) { }
		public Color(Color c, byte a) : this(c.R, c.G, c.B, a) { }
		public Color(Color c, float a) : this(c.R, c.G, c.B, ToByte(a)) { }

		private static byte ToByte(float f) { return (byte)Math.Round(MathHelper.Clamp(f, 0f, 1f) * 255f); }
		private static Color N(SD.Color c) { return new Color(c.R, c.G, c.B, c.A); }

		public byte R { get { return mR; } }
		public byte G { get { return mG; } }
		public byte B { get { return mB; } }
		public byte A { get { return mA; } set { mA = value; } }
		public uint PackedValue { get { return (uint)(mA << 24 | mR << 16 | mG << 8 | mB); } }

		public Vector3 ToVector3() { return new Vector3(mR / 255f, mG / 255f, mB / 255f); }

		public static Color Lerp(Color a, Color b, float t)
		{
			return new Color((byte)MathHelper.Lerp(a.R, b.R, t), (byte)MathHelper.Lerp(a.G, b.G, t), (byte)MathHelper.Lerp(a.B, b.B, t), (byte)MathHelper.Lerp(a.A, b.A, t));
		}

		public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
		public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
		public static Color Black { get { return N(SD.Color.Black); } }
		public static Color Blue { get { return N(SD.Color.Blue); } }
		public static Color Cyan { get { return N(SD.Color.Cyan); } }
		public static Color DarkBlue { get { return N(SD.Color.DarkBlue); } }
		public static Color DarkGray { get { return N(SD.Color.DarkGray); } }
		public static Color Gray { get { return N(SD.Color.Gray); } }
		public static Color Green { get { return N(SD.Color.Green); } }
		public static Color Indigo { get { return N(SD.Color.Indigo); } }
		public static Color Orange { get { return N(SD.Color.Orange); } }
		public static Color Purple { get { return N(SD.Color.Purple); } }
		public static Color Red { get { return N(SD.Color.Red); } }
		public static Color White { get { return N(SD.Color.White); } }
		public static Color Yellow { get { return N(SD.Color.Yellow); } }

		public static bool operator ==(Color a, Color b) { return a.PackedValue == b.PackedValue; }
		public static bool operator !=(Color a, Color b) { return a.PackedValue != b.PackedValue; }
		public override bool Equals(object o) { return o is Color && (Color)o == this; }
		public override int GetHashCode() { return (int)PackedValue; }
		public override string ToString() { return "{R:" + mR + " G:" + mG + " B:" + mB + " A:" + mA + "}"; }
	}

	public struct Viewport
	{
		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public float MinDepth { get; set; }
		public float MaxDepth { get; set; }
		public Rectangle TitleSafeArea { get { return new Rectangle(X, Y, Width, Height); } }

		/// <summary>World position to screen position (Z = depth between MinDepth and MaxDepth).</summary>
		public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
		{
			Matrix m = world * view * projection;
			Vector3 v = Vector3.Transform(source, m) / W(source, m);
			return new Vector3((v.X + 1f) * 0.5f * Width + X, (1f - v.Y) * 0.5f * Height + Y, v.Z * (MaxDepth - MinDepth) + MinDepth);
		}

		/// <summary>Screen position (Z = depth) to world position.</summary>
		public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
		{
			Matrix m = Matrix.Invert(world * view * projection);
			Vector3 s = new Vector3((source.X - X) / Width * 2f - 1f, 1f - (source.Y - Y) / Height * 2f, (source.Z - MinDepth) / (MaxDepth - MinDepth));
			return Vector3.Transform(s, m) / W(s, m);
		}

		private static float W(Vector3 v, Matrix m) { return v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44; }
	}

	public class PresentationParameters
	{
		public int BackBufferWidth { get; set; }
		public int BackBufferHeight { get; set; }
		public SurfaceFormat BackBufferFormat { get; set; }
		public MultiSampleType MultiSampleType { get; }
		/// <summary>
		/// Both are get-only here and always report None and 0, unlike XNA, where the back buffer's
		/// multisampling can be set.
		/// </summary>
		public int MultiSampleQuality { get; }
	}

	/// <summary>Render states change nothing; only the scissor test is kept.</summary>
	public class RenderState
	{
		public bool AlphaBlendEnable { set { } }
		public Blend SourceBlend { set { } }
		public Blend DestinationBlend { set { } }
		public Blend AlphaDestinationBlend { set { } }
		public bool DepthBufferWriteEnable { set { } }
		public bool ScissorTestEnable { get; set; }
		public bool PointSpriteEnable { set { } }
	}

	public abstract class GraphicsResource : IDisposable
	{
		public virtual void Dispose() { }
	}

	public class GraphicsDevice : IDisposable
	{
		private RenderTarget2D mRenderTarget;
		private Viewport mViewport;

		/// <summary>The back buffer the game window shows after each Draw; only text is drawn on it.</summary>
		internal SD.Bitmap mBackBuffer;
		internal SD.Graphics mBackGraphics;

		internal GraphicsDevice(int width, int height)
		{
			PresentationParameters = new PresentationParameters { BackBufferFormat = SurfaceFormat.Color };
			RenderState = new RenderState();
			Resize(width, height);
		}

		public PresentationParameters PresentationParameters { get; private set; }
		public RenderState RenderState { get; private set; }
		public VertexDeclaration VertexDeclaration { set { } }
		public Rectangle ScissorRectangle { get; set; }
		/// <summary>
		/// The viewport is read-only here, unlike XNA, where GraphicsDevice.Viewport can be set. It
		/// changes only through Resize and SetRenderTarget, so each of those resets it to the full
		/// back buffer or the full render target.
		/// </summary>
		public Viewport Viewport { get { return mViewport; } }
		public event EventHandler DeviceReset;

		internal void Resize(int width, int height)
		{
			if (mBackBuffer != null && mBackBuffer.Width == width && mBackBuffer.Height == height)
				return;
			if (mBackGraphics != null)
			{
				mBackGraphics.Dispose();
				mBackBuffer.Dispose();
			}
			mBackBuffer = new SD.Bitmap(width, height, SD.Imaging.PixelFormat.Format32bppArgb);
			mBackGraphics = SD.Graphics.FromImage(mBackBuffer);
			mBackGraphics.TextRenderingHint = SD.Text.TextRenderingHint.AntiAlias;
			mBackGraphics.Clear(SD.Color.Black);
			PresentationParameters.BackBufferWidth = width;
			PresentationParameters.BackBufferHeight = height;
			mViewport = new Viewport { Width = width, Height = height, MaxDepth = 1f };
			ScissorRectangle = new Rectangle(0, 0, width, height);
			if (DeviceReset != null)
				DeviceReset(this, EventArgs.Empty);
		}

		/// <summary>The bitmap text goes to: the back buffer, or nothing while a render target is set.</summary>
		internal SD.Graphics Target { get { return mRenderTarget == null ? mBackGraphics : null; } }

		public void Clear(ClearOptions options, Color color, float depth, int stencil)
		{
			if ((options & ClearOptions.Target) != 0 && Target != null)
				Target.Clear(SD.Color.FromArgb(color.A, color.R, color.G, color.B));
		}

		public void SetRenderTarget(int index, RenderTarget2D target)
		{
			mRenderTarget = target;
			int w = target == null ? PresentationParameters.BackBufferWidth : target.Width;
			int h = target == null ? PresentationParameters.BackBufferHeight : target.Height;
			mViewport = new Viewport { Width = w, Height = h, MaxDepth = 1f };
		}

		/// <summary>Copies the back buffer into the texture.</summary>
		public void ResolveBackBuffer(ResolveTexture2D texture)
		{
			texture.FromBitmap(mBackBuffer);
		}

		public void DrawUserPrimitives<T>(PrimitiveType type, T[] vertices, int offset, int count) { }
		public void DrawUserIndexedPrimitives<T>(PrimitiveType type, T[] vertices, int vertexOffset, int numVertices, short[] indices, int indexOffset, int count) { }

		public void Dispose()
		{
			if (mBackGraphics != null)
			{
				mBackGraphics.Dispose();
				mBackBuffer.Dispose();
				mBackGraphics = null;
			}
		}
	}

	public abstract class Texture : GraphicsResource { }

	public class Texture2D : Texture
	{
		private Array mData;

		/// <summary>
		/// The device, levels, usage and format are all ignored, so no surface is created: the
		/// texture is only a size plus whatever SetData or FromBitmap last stored.
		/// </summary>
		public Texture2D(GraphicsDevice device, int width, int height, int levels, TextureUsage usage, SurfaceFormat format)
		{
			Width = width;
			Height = height;
		}

		internal Texture2D(int width, int height) { Width = width; Height = height; }

		public int Width { get; private set; }
		public int Height { get; private set; }

		public void SetData<T>(T[] data) where T : struct { mData = (T[])data.Clone(); }

		/// <summary>Keeps the bitmap's pixels as Color data.</summary>
		internal void FromBitmap(SD.Bitmap bmp)
		{
			Width = bmp.Width;
			Height = bmp.Height;
			SD.Imaging.BitmapData bd = bmp.LockBits(new SD.Rectangle(0, 0, Width, Height), SD.Imaging.ImageLockMode.ReadOnly, SD.Imaging.PixelFormat.Format32bppArgb);
			int[] px = new int[Width * Height];
			System.Runtime.InteropServices.Marshal.Copy(bd.Scan0, px, 0, px.Length);
			bmp.UnlockBits(bd);
			Color[] data = new Color[px.Length];
			for (int i = 0; i < px.Length; i++)
				data[i] = new Color((byte)(px[i] >> 16), (byte)(px[i] >> 8), (byte)px[i], (byte)(px[i] >> 24));
			mData = data;
		}

		/// <summary>Writes the texture's Color data (transparent if it has none) as an image file.</summary>
		public void Save(string filename, ImageFileFormat format)
		{
			Color[] data = mData as Color[];
			int[] px = new int[Width * Height];
			if (data != null)
				for (int i = 0; i < px.Length && i < data.Length; i++)
					px[i] = (int)data[i].PackedValue;
			using (SD.Bitmap bmp = new SD.Bitmap(Width, Height, SD.Imaging.PixelFormat.Format32bppArgb))
			{
				SD.Imaging.BitmapData bd = bmp.LockBits(new SD.Rectangle(0, 0, Width, Height), SD.Imaging.ImageLockMode.WriteOnly, SD.Imaging.PixelFormat.Format32bppArgb);
				System.Runtime.InteropServices.Marshal.Copy(px, 0, bd.Scan0, px.Length);
				bmp.UnlockBits(bd);
				bmp.Save(filename, SD.Imaging.ImageFormat.Png);
			}
		}
	}

	public class ResolveTexture2D : Texture2D
	{
		public ResolveTexture2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
			: base(device, width, height, levels, TextureUsage.None, format) { }
	}

	/// <summary>Nothing is drawn into it; GetTexture gives a blank texture of its size.</summary>
	public class RenderTarget2D : GraphicsResource
	{
		private Texture2D mTexture;

		public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format)
		{
			Width = width;
			Height = height;
		}

		public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format, MultiSampleType type, int quality)
			: this(device, width, height, levels, format) { }

		public int Width { get; private set; }
		public int Height { get; private set; }

		public Texture2D GetTexture() { return mTexture ?? (mTexture = new Texture2D(Width, Height)); }
	}

	/// <summary>A font drawn and measured with a System.Drawing font.</summary>
	public class SpriteFont
	{
		private static readonly SD.Graphics gMeasure = SD.Graphics.FromImage(new SD.Bitmap(1, 1));
		internal static readonly SD.StringFormat gFormat = MakeFormat();
		internal readonly SD.Font mFont;

		internal SpriteFont(SD.Font font) { mFont = font; }

		private static SD.StringFormat MakeFormat()
		{
			SD.StringFormat f = (SD.StringFormat)SD.StringFormat.GenericTypographic.Clone();
			f.FormatFlags |= SD.StringFormatFlags.MeasureTrailingSpaces;
			return f;
		}

		internal int LineSpacing { get { return (int)Math.Ceiling(mFont.GetHeight(gMeasure)); } }

		public Vector2 MeasureString(string text)
		{
			string[] lines = text.Split('\n');
			float w = 0;
			foreach (string line in lines)
				w = Math.Max(w, gMeasure.MeasureString(line, mFont, int.MaxValue, gFormat).Width);
			return new Vector2(w, lines.Length * LineSpacing);
		}
	}

	public class SpriteBatch : GraphicsResource
	{
		private GraphicsDevice mDevice;

		public SpriteBatch(GraphicsDevice device) { mDevice = device; }

		public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
		public void End() { }

		public void Draw(Texture2D texture, Rectangle destination, Color color) { }
		public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color) { }
		public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color, float rotation, Vector2 origin, SpriteEffects effects, float depth) { }
		public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float depth) { }

		/// <summary>Draws the text onto the back buffer (nothing while a render target is set).</summary>
		public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
		{
			SD.Graphics g = mDevice.Target;
			// Text is not clipped to ScissorRectangle even when ScissorTestEnable is set. In XNA
			// the scissor test clips what the batch draws.
			if (g == null || font == null || string.IsNullOrEmpty(text) || color.A == 0)
				return;
			using (SD.SolidBrush brush = new SD.SolidBrush(SD.Color.FromArgb(color.A, color.R, color.G, color.B)))
			{
				string[] lines = text.Split('\n');
				for (int i = 0; i < lines.Length; i++)
					g.DrawString(lines[i], font.mFont, brush, position.X, position.Y + i * font.LineSpacing, SpriteFont.gFormat);
			}
		}
	}

	public sealed class EffectPool { }

	/// <summary>A parameter that stores whatever is set; its elements and structure members are made on first use.</summary>
	public sealed class EffectParameter
	{
		private object mValue;
		private EffectParameterCollection mElements, mMembers;

		public EffectParameterCollection Elements { get { return mElements ?? (mElements = new EffectParameterCollection()); } }
		public EffectParameterCollection StructureMembers { get { return mMembers ?? (mMembers = new EffectParameterCollection()); } }

		public void SetValue(bool v) { mValue = v; }
		public void SetValue(int v) { mValue = v; }
		public void SetValue(float v) { mValue = v; }
		public void SetValue(Vector3 v) { mValue = v; }
		public void SetValue(Matrix v) { mValue = v; }
		public void SetValue(Texture v) { mValue = v; }

		public bool GetValueBoolean() { return mValue is bool && (bool)mValue; }
		public int GetValueInt32() { return mValue == null || mValue is Texture ? 0 : Convert.ToInt32(mValue); }
		public float GetValueSingle() { return mValue == null || mValue is Texture ? 0f : Convert.ToSingle(mValue); }
		public Vector3 GetValueVector3() { return mValue is Vector3 ? (Vector3)mValue : Vector3.Zero; }
		public Matrix GetValueMatrix() { return mValue is Matrix ? (Matrix)mValue : new Matrix(); }
		public Texture2D GetValueTexture2D() { return mValue as Texture2D; }
	}

	/// <summary>Answers any name or index with a parameter, made on first use.</summary>
	public sealed class EffectParameterCollection
	{
		private readonly Dictionary<string, EffectParameter> mByName = new Dictionary<string, EffectParameter>();
		private readonly List<EffectParameter> mByIndex = new List<EffectParameter>();

		public EffectParameter this[string name]
		{
			// An unknown name makes and stores a new parameter, unlike XNA, which gives null for a
			// name the effect does not have. Code that checks for null therefore always sees the
			// parameter as present.
			get
			{
				EffectParameter p;
				if (!mByName.TryGetValue(name, out p))
					mByName[name] = p = new EffectParameter();
				return p;
			}
		}

		public EffectParameter this[int index]
		{
			get
			{
				while (mByIndex.Count <= index)
					mByIndex.Add(new EffectParameter());
				return mByIndex[index];
			}
		}
	}

	public sealed class EffectPass
	{
		public void Begin() { }
		public void End() { }
	}

	/// <summary>Answers any index with a pass, made on first use.</summary>
	public sealed class EffectPassCollection
	{
		private readonly List<EffectPass> mPasses = new List<EffectPass>();

		public EffectPass this[int index]
		{
			get
			{
				while (mPasses.Count <= index)
					mPasses.Add(new EffectPass());
				return mPasses[index];
			}
		}
	}

	public sealed class EffectTechnique
	{
		internal EffectTechnique() { Passes = new EffectPassCollection(); }

		public EffectPassCollection Passes { get; private set; }
	}

	/// <summary>Answers any technique name with a technique of one pass.</summary>
	public sealed class EffectTechniqueCollection
	{
		private readonly Dictionary<string, EffectTechnique> mByName = new Dictionary<string, EffectTechnique>();

		public EffectTechnique this[string name]
		{
			get
			{
				EffectTechnique t;
				if (!mByName.TryGetValue(name, out t))
					mByName[name] = t = new EffectTechnique();
				return t;
			}
		}
	}

	public class Effect : GraphicsResource
	{
		internal Effect()
		{
			Parameters = new EffectParameterCollection();
			Techniques = new EffectTechniqueCollection();
			CurrentTechnique = Techniques["Default"];
		}

		/// <summary>A new effect of the same (blank) kind as cloneSource.</summary>
		protected Effect(GraphicsDevice graphicsDevice, Effect cloneSource) : this() { }

		public EffectParameterCollection Parameters { get; private set; }
		public EffectTechniqueCollection Techniques { get; private set; }
		public EffectTechnique CurrentTechnique { get; set; }

		public void Begin() { }
		public void End() { }
	}

	public sealed class BasicDirectionalLight
	{
		public bool Enabled { get; set; }
		public Vector3 Direction { get; set; }
		public Vector3 DiffuseColor { get; set; }
		public Vector3 SpecularColor { get; set; }
	}

	public class BasicEffect : Effect
	{
		public BasicEffect(GraphicsDevice device, EffectPool pool)
		{
			DirectionalLight0 = new BasicDirectionalLight();
			DirectionalLight1 = new BasicDirectionalLight();
		}

		public BasicDirectionalLight DirectionalLight0 { get; private set; }
		public BasicDirectionalLight DirectionalLight1 { get; private set; }
		public Vector3 AmbientLightColor { get; set; }
		public Texture2D Texture { get; set; }

		/// <summary>A white light from above-front, a dimmer one from below-back, and a dim ambient colour.</summary>
		public void EnableDefaultLighting()
		{
			AmbientLightColor = new Vector3(0.1f, 0.1f, 0.1f);
			SetLight(DirectionalLight0, new Vector3(-0.5f, -0.6f, -0.6f), 1f);
			SetLight(DirectionalLight1, new Vector3(0.5f, 0.6f, 0.6f), 0.4f);
		}

		private static void SetLight(BasicDirectionalLight light, Vector3 direction, float strength)
		{
			light.Enabled = true;
			light.Direction = Vector3.Normalize(direction);
			light.DiffuseColor = light.SpecularColor = new Vector3(strength, strength, strength);
		}
	}

	public sealed class ModelBone
	{
		internal ModelBone() { Transform = Matrix.Identity; }

		public Matrix Transform { get; set; }
	}

	public sealed class ModelMeshPart
	{
		public Effect Effect { get; set; }
	}

	public sealed class ModelMesh
	{
		internal ModelMesh(ModelBone bone, ModelMeshPart part)
		{
			ParentBone = bone;
			MeshParts = new List<ModelMeshPart> { part }.AsReadOnly();
		}

		public ModelBone ParentBone { get; private set; }
		public IList<ModelMeshPart> MeshParts { get; private set; }

		public void Draw() { }
	}

	/// <summary>A model of one bone and one mesh with one part, drawn with a BasicEffect.</summary>
	public sealed class Model
	{
		internal Model(Texture2D texture)
		{
			ModelBone bone = new ModelBone();
			BasicEffect effect = new BasicEffect(null, null) { Texture = texture };
			Meshes = new List<ModelMesh> { new ModelMesh(bone, new ModelMeshPart { Effect = effect }) }.AsReadOnly();
		}

		public IList<ModelMesh> Meshes { get; private set; }
	}

	/// <summary>Nothing is drawn from vertex data, so the elements keep nothing.</summary>
	public struct VertexElement
	{
		public VertexElement(short stream, short offset, VertexElementFormat format, VertexElementMethod method, VertexElementUsage usage, byte usageIndex) { }
	}

	public class VertexDeclaration : GraphicsResource
	{
		public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { }
	}
}
