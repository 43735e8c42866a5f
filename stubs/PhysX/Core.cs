// Stand-in for the StillDesign.PhysX wrapper of PhysX 2.8: the core that makes scenes, meshes and
// CCD skeletons. The stand-in is its own runtime, so the runtime check always passes.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace StillDesign.PhysX
{
	public enum PhysicsParameter { ContinuousCollisionDetection }

	public class CoreDescription : IDisposable
	{
		public void Dispose() { }
	}

	/// <summary>Receives the engine's messages; the stand-in has none to send.</summary>
	public class UserOutput
	{
	}

	public class Core : IDisposable
	{
		public Core(CoreDescription description, UserOutput output) { }

		/// <summary>There are no native runtime files to miss.</summary>
		public static bool CheckAllPhysXRuntimeFiles() { return true; }

		/// <summary>Accepted and ignored: every scene sweeps its moving shapes anyway.</summary>
		public void SetParameter(PhysicsParameter parameter, bool value) { }

		public Scene CreateScene(SceneDescription description) { return new Scene(description); }

		public CCDSkeleton CreateCCDSkeleton(TriangleMeshDescription description) { return new CCDSkeleton(); }

		/// <summary>Reads back the bounding sphere that Cooking.CookTriangleMesh wrote.</summary>
		public TriangleMesh CreateTriangleMesh(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			Vector3 centre = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
			return new TriangleMesh(centre, reader.ReadSingle());
		}

		public void Dispose() { }
	}
}
