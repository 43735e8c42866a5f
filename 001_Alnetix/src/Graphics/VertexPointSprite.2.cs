using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.Graphics {
	/// <summary>
	/// Field order must match the byte offsets in VertexElements, because the struct is copied
	/// straight into vertex data.
	/// </summary>
	public struct VertexPointSprite {
		public Vector3 Position;
		public Color Color;
		public float PointSize;
		public float Life;
		public float MaxLife;
		public float Type;

		public VertexPointSprite(Vector3 position, Color color, float pointSize, float life, float maxLife, float type) {
			Position = position;
			Color = color;
			PointSize = pointSize;
			Life = life;
			MaxLife = maxLife;
			Type = type;
		}

		/// <summary>
		/// Position takes bytes 0 to 11 and the packed colour takes 12 to 15. PointSize sits at 16,
		/// then Life, MaxLife and Type at 20, 24 and 28 as TEXCOORD0 to 2, giving a 32-byte stride.
		/// </summary>
		public static readonly VertexElement[] VertexElements = new VertexElement[] {
			new VertexElement(0, 0,							VertexElementFormat.Vector3,		VertexElementMethod.Default,	VertexElementUsage.Position,			0),
			new VertexElement(0, sizeof(float) * 3,			VertexElementFormat.Color,			VertexElementMethod.Default,	VertexElementUsage.Color,				0),
			new VertexElement(0, sizeof(float) * 3 + 4,		VertexElementFormat.Single,			VertexElementMethod.Default,	VertexElementUsage.PointSize,			0),
			new VertexElement(0, sizeof(float) * 3 + 4 + 4, VertexElementFormat.Single,			VertexElementMethod.Default,	VertexElementUsage.TextureCoordinate,	0),
			new VertexElement(0, sizeof(float) * 3 + 4 + 4 + 4, VertexElementFormat.Single,		VertexElementMethod.Default,	VertexElementUsage.TextureCoordinate,	1),
			new VertexElement(0, sizeof(float) * 3 + 4 + 4 + 4 + 4, VertexElementFormat.Single,		VertexElementMethod.Default,	VertexElementUsage.TextureCoordinate,	2),
		};
	}
}
