/*
 * Caches the ControllerObjectState enum type and its number of values, read once when the class is
 * first used.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using StillDesign.PhysX;
using AlnetixUtil;

namespace Alnetix.World.GameObjects
{
    class ControllerObjectStateHelper
    {
        public static readonly Type StateType = typeof(ControllerObjectState);
        public static readonly int NumState = Enum.GetValues(StateType).Length;
    }
}
