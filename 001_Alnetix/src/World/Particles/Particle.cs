using System;

using Microsoft.Xna.Framework;

namespace Alnetix.World.Particles
{
    abstract class Particle : IGameObject, IDisposable, IShiftDimensionListener
    {
        #region Properties

        public abstract Vector3 Position { get; set; }

        #endregion

        #region Methods

        /// <summary>Method called every frame to update the state.</summary>
        public abstract void Update();

        ~Particle()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Skips the finalizer after an explicit dispose, so Dispose(false) does not run a
            // second time.
            GC.SuppressFinalize(this);
        }

        /// <remarks>
        /// Inheriting classes should override this method in order to dispose all resources they might have
        /// allocated.  A call with isDisposing equal to false means the method has been called by the runtime from
        /// inside finalizer and you should not reference other objects.  Only unmanaged resources can be disposed.
        /// </remarks>
        protected virtual void Dispose(bool isDisposing)
        {
            // Sets the flag on both dispose paths; the particle itself is not removed here.
            NeedRemoval = true;
        }

        /// <summary>
        /// Empty defaults let particles that ignore dimension shifts skip overriding.
        /// </summary>
        public virtual void BeginShiftDimension() { }

        public virtual void EndShiftDimension() { }

        #endregion

        #region Attributes

        public bool NeedRemoval { get; set; }

        #endregion

        #region ToString

        /// <summary>
        /// Sealed, so every particle prints only its runtime type name.
        /// </summary>
        public sealed override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }

        #endregion
    }
}
