// Stand-in for the StillDesign.PhysX wrapper of PhysX 2.8: triangle mesh descriptions, cooking,
// meshes and CCD skeletons. A cooked mesh keeps only the sphere around its vertices.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace StillDesign.PhysX
{
	[Flags]
	public enum MeshFlag { FlipNormals = 1 }

	/// <summary>Holds the array a mesh description's data was set from.</summary>
	public class MeshDataStream
	{
		internal Array Data;

		public void SetData<T>(T[] data) { Data = data; }
	}

	public class TriangleMeshDescription
	{
		public MeshDataStream VerticesStream { get; private set; }
		public MeshDataStream TriangleStream { get; private set; }
		public int VertexCount { get; set; }
		public int TriangleCount { set { } }
		public MeshFlag Flags { get; set; }

		public void AllocateVertices<T>(int count) { VerticesStream = new MeshDataStream(); }

		public void AllocateTriangles<T>(int count) { TriangleStream = new MeshDataStream(); }
	}

	public static class Cooking
	{
		public static bool InitializeCooking() { return true; }

		public static void CloseCooking() { }

		/// <summary>
		/// Writes the centre and radius of the sphere around the description's vertices (the
		/// centre of their bounding box and the farthest vertex from it).
		/// </summary>
		public static bool CookTriangleMesh(TriangleMeshDescription description, Stream stream)
		{
			Vector3[] vertices = description.VerticesStream.Data as Vector3[];
			int count = vertices == null ? 0 : Math.Min(description.VertexCount, vertices.Length);
			Vector3 min = Vector3.Zero, max = Vector3.Zero;
			for (int i = 0; i < count; i++)
			{
				Vector3 v = vertices[i];
				if (i == 0)
				{
					min = max = v;
					continue;
				}
				min = new Vector3(Math.Min(min.X, v.X), Math.Min(min.Y, v.Y), Math.Min(min.Z, v.Z));
				max = new Vector3(Math.Max(max.X, v.X), Math.Max(max.Y, v.Y), Math.Max(max.Z, v.Z));
			}
			Vector3 centre = (min + max) * 0.5f;
			float radius = 0f;
			for (int i = 0; i < count; i++)
				radius = Math.Max(radius, (vertices[i] - centre).Length());

			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(centre.X);
			writer.Write(centre.Y);
			writer.Write(centre.Z);
			writer.Write(radius);
			writer.Flush();
			return count > 0;
		}
	}

	public class TriangleMesh : IDisposable
	{
		internal readonly Vector3 Centre;
		internal readonly float Radius;

		internal TriangleMesh(Vector3 centre, float radius)
		{
			Centre = centre;
			Radius = radius;
		}

		public void Dispose() { }
	}

	public class CCDSkeleton : IDisposable
	{
		public void Dispose() { }
	}
}
