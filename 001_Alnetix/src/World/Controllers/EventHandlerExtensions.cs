/*
 * Extension methods on the player's event delegate types: each overload calls its delegate with
 * the given arguments when it is non-null and does nothing otherwise. Being static, they can be
 * called straight on an event field that holds null, such as `handler.InvokeNullablely()`.
 */
using Alnetix.World.Configurations;
using Alnetix.World.Inventories;

namespace Alnetix.World.Controllers
{
    /// <summary>
    /// Raises the player's events only when something listens: an event nobody subscribed to is
    /// null, and calling it would throw.
    /// </summary>
    static class EventHandlerExtensions
    {
        public static void InvokeNullablely(this PlayerEventHandler handler)
        {
            // The check and the call use the same parameter copy, so a listener removed in between
            // cannot turn it null before the call.
            if (handler != null)
                handler();
        }

        public static void InvokeNullablely(this PlayerEventMessageHandle handler, string message)
        {
            if (handler != null)
                handler(message);
        }

        public static void InvokeNullablely(this ClusterUpdatedEventHandler handler, ClusterConfiguration config)
        {
            if (handler != null)
                handler(config);
        }

        public static void InvokeNullablely(this ProfileUpdatedEventHandler handler, Profile profile)
        {
            if (handler != null)
                handler(profile);
        }

        /// <summary>
        /// The profiles are passed on in the same order, old first.
        /// </summary>
        public static void InvokeNullablely(this ProfileReplacedEventHandler handler, Profile oldProfile, Profile newProfile)
        {
            if (handler != null)
                handler(oldProfile, newProfile);
        }
    }
}
