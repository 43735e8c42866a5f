using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.Graphics
{
    /// <summary>
    /// Generic structure of a point sprite that can move in a easy way.
    /// </summary>
    public struct VertexDynamicPointSprite
    {
        /// <summary>
        /// Used to make separate vertices with other vertices.
        /// </summary>
        public static readonly int DEFAULT_CONTROLLER_ID = 43;

        /// <summary>
        /// Initial position
        /// </summary>
        public Vector3 Position1;

        /// <summary>
        /// to modulate with texture color
        /// </summary>
        public Color Color;

        /// <summary>
        /// Size of the sprite in pixel.
        /// </summary>
        public float PointSize;

        /// <summary>
        /// Another position. The vertex shader can take it and the ratio relative to world time
        /// to interpolate between Position1 and Position2.
        /// </summary>
        public Vector3 Position2;

        /// <summary>
        /// This value is sent to the shader as TEXCOORD1.
        /// </summary>
        public float Offset;

        /// <summary>
        /// Yes. Go read the vertex shader.
        /// But don't fear it. It's very little and simple.
        /// </summary>
        public float Speed;

        /// <summary>
        /// Tell wich sprite in the sheet will be used.
        /// </summary>
        public float Type;

        /// <summary>
        /// Describes wich weapon has shot this especial graphic piece.
        /// </summary>
        public float ControllerId;

        /// <summary>
        /// Create a new point sprite with position, color, size, position offset, ratio speed
        /// and texture ID in the sheet.
        /// </summary>
        public VertexDynamicPointSprite(Vector3 position1, Color color, float pointSize,
            Vector3 position2, float offset, float speed, float type)
        {
            this.Position1 = position1;
            this.Color = color;
            this.PointSize = pointSize;
            this.Position2 = position2;
            this.Offset = offset;
            this.Speed = speed;
            this.Type = type;
            // Every vertex built through this constructor carries the default controller id.
            ControllerId = DEFAULT_CONTROLLER_ID;
        }

        /// <summary>
        /// The size is two Vector3 values (24 bytes), one packed Color (4 bytes) and five floats
        /// (20 bytes), for 48 in total. This matches the last element's offset of 44 plus 4. It
        /// must be updated together with the fields and VertexElements.
        /// </summary>
        public static int SizeInBytes = sizeof(float) * 3 * 2 + sizeof(uint) + sizeof(float) * 5;

        /// <summary>
        /// Offsets follow the field declaration order: Position1 at 0, Color at 12, PointSize at
        /// 16, Position2 at 20, then Offset, Speed, Type and ControllerId at 32, 36, 40 and 44.
        /// Reordering fields, or changing the usage indices that the shader reads as TEXCOORD0 to
        /// TEXCOORD4, breaks rendering.
        /// </summary>
        public static readonly VertexElement[] VertexElements =
            new VertexElement[] 
                { 
                    new VertexElement(0, 0, VertexElementFormat.Vector3, 
                                        VertexElementMethod.Default, VertexElementUsage.Position, 0),
                    new VertexElement(0, 12, VertexElementFormat.Color, 
                                        VertexElementMethod.Default, VertexElementUsage.Color, 0),
                    new VertexElement(0, 16, VertexElementFormat.Single, 
                                        VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
                    new VertexElement(0, 20, VertexElementFormat.Vector3, 
                                        VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                    new VertexElement(0, 32, VertexElementFormat.Single, 
                                        VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
                    new VertexElement(0, 36, VertexElementFormat.Single, 
                                        VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 2),
                    new VertexElement(0, 40, VertexElementFormat.Single, 
                                        VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 3),
                    new VertexElement(0, 44, VertexElementFormat.Single,
                                        VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 4)
                };
    }

    /// <summary>
    /// Stores information about a billbord that looks toward the camera.
    /// </summary>
    public struct VertexBillboard
    {
        /// <summary>
        /// 3D position of the center of the billboard.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// 2D texture coordinates of the corners of the billboard.
        /// </summary>
        public Vector2 TexCoord;

        /// <summary>
        /// Color to modulate with the texture.
        /// </summary>
        public Color Color;

        /// <summary>
        /// Size of the billboard in world space.
        /// </summary>
        public float Size;

        /// <summary>
        /// Time elapsed in seconds since the particls was created.
        /// </summary>
        public float Life;

        /// <summary>
        /// Expiration time in seconds.
        /// </summary>
        public float MaxLife;

        public VertexBillboard(Vector3 position, Vector2 texCoord, Color color,
            float size, float life, float maxLife)
        {
            this.Position = position;
            this.TexCoord = texCoord;
            this.Color = color;
            this.Size = size;
            this.Life = life;
            this.MaxLife = maxLife;
        }

        /// <summary>
        /// Offsets follow the field order: Position at 0, TexCoord at 12, Color at 20, then Size,
        /// Life and MaxLife at 24, 28 and 32 as TEXCOORD1 to TEXCOORD3. That gives a 36-byte
        /// stride. Fields and offsets must change together.
        /// </summary>
        public static readonly VertexElement[] VertexElements =
            new VertexElement[] 
                { 
                    new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, 
                        VertexElementUsage.Position, 0),
                    new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, 
                        VertexElementUsage.TextureCoordinate, 0),
                    new VertexElement(0, 20, VertexElementFormat.Color, VertexElementMethod.Default, 
                        VertexElementUsage.Color, 0),
                    new VertexElement(0, 24, VertexElementFormat.Single, VertexElementMethod.Default, 
                        VertexElementUsage.TextureCoordinate, 1),
                    new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, 
                        VertexElementUsage.TextureCoordinate, 2),
                    new VertexElement(0, 32, VertexElementFormat.Single, VertexElementMethod.Default, 
                        VertexElementUsage.TextureCoordinate, 3)
                };
    }

    /// <summary>
    /// Field order must match the byte offsets in VertexElements, because the struct is copied
    /// straight into vertex data.
    /// </summary>
    public struct VertexPointSprite
    {
        public Vector3 Position;
        public Color Color;
        public float PointSize;
        public float Life;
        public float MaxLife;
        public float Type;

        public VertexPointSprite(Vector3 position, Color color, float pointSize, float life, float maxLife, float type)
        {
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
        public static readonly VertexElement[] VertexElements =
            new VertexElement[]
                {
                    new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default,
                        VertexElementUsage.Position, 0),
                    new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Color, VertexElementMethod.Default,
                        VertexElementUsage.Color, 0),
                    new VertexElement(0, sizeof(float) * 3 + 4, VertexElementFormat.Single, VertexElementMethod.Default,
                        VertexElementUsage.PointSize, 0),
                    new VertexElement(0, sizeof(float) * 3 + 4 + 4, VertexElementFormat.Single, VertexElementMethod.Default,
                        VertexElementUsage.TextureCoordinate, 0),
                    new VertexElement(0, sizeof(float) * 3 + 4 + 4 + 4, VertexElementFormat.Single, VertexElementMethod.Default,
                        VertexElementUsage.TextureCoordinate, 1),
                    new VertexElement(0, sizeof(float) * 3 + 4 + 4 + 4 + 4, VertexElementFormat.Single, VertexElementMethod.Default,
                        VertexElementUsage.TextureCoordinate, 2)
                };
    }
}
