/*
 * Base for world objects that have an ID, a position, a removal flag and per-frame Update and
 * Draw. These objects tell registered listeners when they are disposed. Listeners live in a set
 * that is created on the first add, so adding the same listener twice stores it once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Alnetix.World.GameObjects
{
    abstract class DisposableGameObject : IDisposable, IGameObject
    {
        public int ID { get { return id; }  set { id = value; } }
        public abstract Vector3 Position { get; set; }
        protected int id;
        public bool NeedRemoval {get; set;}

        #region Event Listener
        HashSet<IDisposeListener> disposeListeners;
        #endregion

        public override string ToString()
        {
            // Builds the type name followed by the ID; for example, ID 7 gives "<TypeName> 7".
            return string.Format("{0} {1}", GetType().Name,ID);
        }

        #region Destructor and Dispose
        ~DisposableGameObject()
        {
            Dispose(false);
        }

        public void AddDiposeListener(IDisposeListener dl)
        {
            if(disposeListeners == null)
            {
                disposeListeners = new HashSet<IDisposeListener>();
            }
            disposeListeners.Add(dl);
        }

        public void RemoveDisposeListener(IDisposeListener dl)
        {
            if (disposeListeners != null)
            {
                disposeListeners.Remove(dl);
            }
        }

        /// <summary>
        /// Does nothing if no listener was ever added. Each listener receives this object.
        /// </summary>
        public void DispatchDisposeEvent()
        {
            if (disposeListeners == null)
            {
                return;
            }
            foreach (IDisposeListener dl in disposeListeners)
            {
                dl.OnDispose(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs from both Dispose and the finalizer, so listeners are notified on either path.
        /// Setting the set to null makes any later call return early, so listeners hear at most
        /// once.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (disposeListeners == null)
            {
                return;
            }

            DispatchDisposeEvent();
            disposeListeners.Clear();
            disposeListeners = null;
        }
        #endregion
        public abstract void Update();
        public abstract void Draw();
    }
}
