using System.Linq;
using Microsoft.Xna.Framework;
using Alnetix.World.GameObjects;
using Alnetix.World.GameObjects.Weapons;
using StillDesign.PhysX;
using Actor = StillDesign.PhysX.Actor;

namespace Alnetix.World.Physics
{
    /// <summary>
    /// Routes PhysX contact notifications to handlers chosen by the collision groups of the two
    /// actors.
    /// </summary>
    class ContactReport : UserContactReport
    {
        /// <summary>
        /// Signature for a handler of certain contact events between two actors
        /// </summary>
        /// <param name="a">Actor from group of lesser value</param>
        /// <param name="b">Actor from group of greater value</param>
        /// <param name="events">The current state of these two actors (enter, touch, leave)</param>
        private delegate void ContactEventHandler(Actor a, Actor b, ContactPairFlag events);

        /// <summary>
        /// Maps pairs of collision groups to a contact event handler
        /// </summary>
        static private ContactEventHandler[,] gContactHandler;

        /// <summary>
        /// Fills the contact event handler map
        /// </summary>
        static ContactReport()
        {
            // Only the cell with the smaller group as first index is ever read. Each handler must
            // therefore be registered as [lower group, higher group]; a pair with no entry is
            // ignored.
            gContactHandler = new ContactEventHandler[(int)CollisionGroup.NumGroups, (int)CollisionGroup.NumGroups];
            gContactHandler[(int)CollisionGroup.Core, (int)CollisionGroup.Bullet] = CoreBulletCollision;
            gContactHandler[(int)CollisionGroup.Free, (int)CollisionGroup.Gravity] = EnterForceFieldCollision;
            gContactHandler[(int)CollisionGroup.Core, (int)CollisionGroup.Free] = CoreFreeCollision;
            gContactHandler[(int)CollisionGroup.Core, (int)CollisionGroup.Gravity] = CoreGravFieldCollision;
        }

        /// <summary>
        /// Called by the physics engine any time a contact occurs
        /// </summary>
        /// <param name="contactInformation">Details on the two actors that are in contact</param>
        /// <param name="events">The current state of these two actors (enter, touch, leave)</param>
        public sealed override void OnContactNotify(ContactPair contactInformation, ContactPairFlag events)
        {
            // find both actors and their collision groups
            Actor actorA = contactInformation.ActorA;
            Actor actorB = contactInformation.ActorB;
            // Groups are used as array indexes, so every actor group must be below NumGroups.
            CollisionGroup groupA = (CollisionGroup)actorA.Group;
            CollisionGroup groupB = (CollisionGroup)actorB.Group;
            // Actors are swapped when needed so that a handler always receives the lower-group
            // actor first. Equal groups keep the order PhysX reports.
            if (groupA <= groupB)
            {
                if (gContactHandler[(int)groupA, (int)groupB] != null)
                    gContactHandler[(int)groupA, (int)groupB](actorA, actorB, events);
            }
            else if (gContactHandler[(int)groupB, (int)groupA] != null) 
                gContactHandler[(int)groupB, (int)groupA](actorB, actorA, events);
        }

        #region Contact Event Handler Methods
        /// <summary>
        /// Handles contact between core collision and bullet collision groups
        /// </summary>
        /// <param name="a">Handled as a CORE</param>
        /// <param name="b">Handled as a BULLET</param>
        /// <param name="events">Not used</param>
        static void CoreBulletCollision(Actor a, Actor b, ContactPairFlag events)
        {
            // An `as` cast yields null when UserData is not of the expected type, and that null is
            // passed on unchanged.
            GameWorld.PhysicsEngine.OnBulletToCoreCollision(b.UserData as Bullet, a.UserData as ControllerObject);
        }

        /// <summary>
        /// Handles a free object entering a gravity field, which draws it to the field's core
        /// </summary>
        /// <param name="a">Handled as a FREE/IAttractable</param>
        /// <param name="b">Handled as a GRAVITYFIELD, whose UserData is its ControllerObject</param>
        /// <param name="events">Not used</param>
        static void EnterForceFieldCollision(Actor a, Actor b, ContactPairFlag events)
        {
            GameWorld.PhysicsEngine.OnEnterForcefield(b.UserData as ControllerObject, a.UserData as IAttractable);
        }

        /// <summary>
        /// Handles contact between core controller and free states of objects
        /// </summary>
        /// <param name="a">Handled as a CORE/ControllerObject</param>
        /// <param name="b">Handled as a FREE</param>
        /// <param name="events">Not Used</param>
        static void CoreFreeCollision(Actor a, Actor b, ContactPairFlag events)
        {
            GameWorld.PhysicsEngine.OnCoreToFreeCollision(b.UserData as IAttractable, a.UserData as ControllerObject);
        }

        /// <summary>
        /// Handles contact between core collision and gravity collision groups
        /// </summary>
        /// <param name="a">Handled as a CORE</param>
        /// <param name="b">Handled as a GRAVITYFIELD</param>
        /// <param name="events">The state of events, which determines how to handle this contact</param>
        static void CoreGravFieldCollision(Actor a, Actor b, ContactPairFlag events)
        {
            // entering
            if (events == ContactPairFlag.OnStartTouch)
                GameWorld.PhysicsEngine.OnCoreEnterGravFieldCollision(a.UserData as ControllerObject, b.UserData as ControllerObject);
            // leaving
            else
                GameWorld.PhysicsEngine.OnCoreLeaveGravFieldCollision(a.UserData as ControllerObject, b.UserData as ControllerObject);
        }
        #endregion
    }
}
