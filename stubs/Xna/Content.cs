// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Content): ContentManager.Load needs RootDirectory/name.xnb beside the
// exe and gives a blank asset of the asked type (the file's contents are not read).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		public ContentLoadException(string message) : base(message) { }
	}

	public class ContentManager
	{
		/// <summary>Size of the blank (transparent) textures; small, as the UI takes border widths from texture sizes.</summary>
		private const int BLANK_SIZE = 8;

		private readonly Dictionary<string, object> mLoaded = new Dictionary<string, object>();

		public ContentManager(IServiceProvider services) : this(services, "") { }
		public ContentManager(IServiceProvider services, string rootDirectory) { ServiceProvider = services; RootDirectory = rootDirectory; }

		public IServiceProvider ServiceProvider { get; private set; }

		public string RootDirectory { get; set; }

		/// <summary>The same name gives the same asset until Unload.</summary>
		public virtual T Load<T>(string assetName)
		{
			string name = assetName.Replace('\\', '/');
			object asset;
			if (mLoaded.TryGetValue(name, out asset) && asset is T)
				return (T)asset;
			string file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory.Replace('\\', '/')), name + ".xnb");
			if (!File.Exists(file))
				throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
			if (typeof(T) == typeof(Texture2D))
				asset = new Texture2D(BLANK_SIZE, BLANK_SIZE);
			else if (typeof(T) == typeof(SpriteFont))
				asset = new SpriteFont(new System.Drawing.Font("Arial", 11f, System.Drawing.GraphicsUnit.Pixel));
			else if (typeof(T) == typeof(Model))
				asset = new Model(new Texture2D(BLANK_SIZE, BLANK_SIZE));
			else if (typeof(T) == typeof(Effect))
				asset = new Effect();
			else
				throw new ContentLoadException("Error loading \"" + assetName + "\". The stand-in has no " + typeof(T).Name + " assets.");
			mLoaded[name] = asset;
			return (T)asset;
		}

		public virtual void Unload()
		{
			foreach (object asset in mLoaded.Values)
				if (asset is IDisposable)
					((IDisposable)asset).Dispose();
			mLoaded.Clear();
		}
	}
}
