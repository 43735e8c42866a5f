/*
 * Creates particles for a controller's core, each a dynamic point sprite whose motion pattern is
 * picked by a DynamicParticleType code. The factory methods fix the speed and time offset for each
 * pattern and pass a pattern-specific vector through as the sprite's second position. Only the
 * constructor builds the sprite, with a color blended a random amount toward gray. Update copies
 * the controller's list id into the particle each frame, and Dispose drops the controller
 * reference.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Alnetix.Graphics;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Particles
{
    class CoreParticle : DynamicParticle
    {
        private ControllerObject mController;
        
        /// <summary>
        /// The constructor is protected, so particles are made only through the factories. The
        /// sprite always starts at the origin, and its motion is driven by position2, offset, speed
        /// and the type code.
        /// </summary>
        protected CoreParticle(ControllerObject controller, Color color, float size, Vector3 position2, float offset, float speed, float type)
        {
            mController = controller;
            PointSprite = new VertexDynamicPointSprite(Vector3.Zero, GetDilutedColor(color),
                size, position2, offset, speed, type);
        }

        public static CoreParticle CreateAstroidalCoreParticle(ControllerObject controller, Vector3 ellipseData, Color color, float size)
        {
            // Each pattern code is cast to int and passed into the float type parameter of the
            // sprite.
            return new CoreParticle(controller, color, size, ellipseData, 0, 3, (int)DynamicParticleType.AstroidalEllipse);
        }

        public static CoreParticle CreateDefaultCoreParticle(ControllerObject controller, Vector3 offsetPosition, Color color, float size)
        {
            // The random integer is scaled down by 1000 so pulsing particles start at different
            // phases instead of pulsing in step.
            return new CoreParticle(controller, color, size, offsetPosition, RandomHelper.Random(1000) / 1000.0f, 3, (int)DynamicParticleType.Pulsing);
        }

        public static CoreParticle CreateRevolvingCoreParticle(ControllerObject controller, Vector3 revolvingData, Color color, float size)
        {
            // This uses speed 0.7, slower than the 3 used by most other patterns.
            return new CoreParticle(controller, color, size, revolvingData, 0, 0.7f, (int)DynamicParticleType.RotatingCircles);
        }

        public static CoreParticle CreateStrandCoreParticle(ControllerObject controller, Vector3 positionOffset,
            float timeOffset, float speed, Color color, float size)
        {
            return new CoreParticle(controller, color, size, positionOffset, timeOffset, speed, (int)DynamicParticleType.Strand);
        }

        public static CoreParticle CreateRipplingCoreParticle(ControllerObject controller, Vector3 ripplingData, Color color, float size)
        {
            return new CoreParticle(controller, color, size, ripplingData, 0, 3, (int)DynamicParticleType.RipplingSphere);
        }

        public static CoreParticle CreateTriangularCoreParticle(ControllerObject controller, Vector3 offsetData, float timeOffset, Color color, float size)
        {
            // Triangular particles take their time offset from the caller and move at speed 2.
            return new CoreParticle(controller, color, size, offsetData, timeOffset, 2, (int)DynamicParticleType.TriangularPyramid);
        }

        public static CoreParticle CreateHyperbolicCoreParticle(ControllerObject controller, Vector3 hyperbolicData, Color color, float size)
        {
            return new CoreParticle(controller, color,size, hyperbolicData, 0, 3, (int)DynamicParticleType.Hyperbola);
        }

        public static CoreParticle CreateRoseCoreParticle(ControllerObject controller, Vector3 roseData, Color color, float size)
        {
            return new CoreParticle(controller, color, size, roseData, 0, 3, (int)DynamicParticleType.PolarRose);
        }

        public ControllerObject Controller
        {
            get { return mController; }
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            mController = null;
            base.Dispose(isDisposing);
        }

        protected Color GetDilutedColor(Color diffuseColor)
        {
            // The blend amount is the random integer divided by 200. For example, 60 gives 0.3, or
            // 30% of the way from the given color to gray.
            return Color.Lerp(diffuseColor, Color.Gray, RandomHelper.Random(100) / 200f);
        }

        public override void Update()
        {
            // After Dispose clears the controller this is skipped, so a disposed particle keeps
            // its last id.
            if (mController != null) ControllerId = mController.ListId;
        }
    }
}
