/*
 * Wraps a shader effect loaded from content as a typed object: each property reads or writes a
 * named shader parameter directly, so every value lives in the effect's parameter collection
 * rather than in fields. The constructor loads the effect through the engine's graphics device and
 * content manager and starts cloud brightness at 1.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.Graphics
{
    class BillboardEffect : Effect
    {
        public BillboardEffect()
            : base(GameEngine.Graphics, AssetLoader.LoadEffect(GameEngine.ContentManager, @"Effects\BillboardEffect"))
        {
            CloudBrightness = 1f;
        }

        public Matrix ViewProjection { get { return this.Parameters["xViewProjection"].GetValueMatrix(); } set { this.Parameters["xViewProjection"].SetValue(value); } }
        /// <summary>
        /// Setting Time also stores xTimeRadian as Time converted from degrees to radians, read
        /// back through the getter after the store; for example 90 becomes about 1.5708. This
        /// setter is the only place the shown code writes xTimeRadian.
        /// </summary>
        public float Time { get { return this.Parameters["xTime"].GetValueSingle(); } set { this.Parameters["xTime"].SetValue(value); this.Parameters["xTimeRadian"].SetValue(Time * (float)(System.Math.PI) / 180f); } }
        public Texture2D Texture { get { return this.Parameters["xTexture"].GetValueTexture2D(); } set { this.Parameters["xTexture"].SetValue(value); } }
        public Vector3 CloudColor { get { return this.Parameters["xCloudColor"].GetValueVector3(); } set { this.Parameters["xCloudColor"].SetValue(value); } }
        public float CloudBrightness { get { return this.Parameters["xCloudBrightness"].GetValueSingle(); } set { this.Parameters["xCloudBrightness"].SetValue(value); } }
        public float DimensionCoreBrinkSpeed { get { return this.Parameters["xDimensionCoreBrinkSpeed"].GetValueSingle(); } set { this.Parameters["xDimensionCoreBrinkSpeed"].SetValue(value); } }
    }
}
