/*
 * Keeps a serializable table of key bindings, with one KeysBindingInfo slot per InputType value,
 * indexed by that value cast to int. LoadDefaultConfig builds the table and fills in default keys,
 * while ReloadKeysConfig rebuilds it and copies back the keys it held. SetKeyBinding and
 * GetKeyBinding both need the table built first.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Inputs;

namespace VelraRix.Configs
{
    [Serializable]
    public class KeysConfig
    {
        private static readonly Type TypeOfInputType = typeof (InputType);
        public KeysBindingInfo[] BindingInfo { get; set; }

        // Default Keys !!
        public void LoadDefaultConfig()
        {
            // Indexing by (int)type only fits if the InputType values run from zero without gaps,
            // since the array length is the count of values.
            BindingInfo = new KeysBindingInfo[Enum.GetValues(TypeOfInputType).Length];
            foreach (InputType type in Enum.GetValues(TypeOfInputType))
            {
                BindingInfo[(int)type] = new KeysBindingInfo(type);
            }
            // Each call replaces the whole key array for that input, and any input not set here
            // keeps null Keys.
            SetKeyBinding(InputType.STRAFE_LEFT, Keys.A, Keys.Left);
            SetKeyBinding(InputType.STRAFE_RIGHT, Keys.D, Keys.Right);
            SetKeyBinding(InputType.MOVE_FORWARD, Keys.W, Keys.Up);
            SetKeyBinding(InputType.MOVE_BACKWARD, Keys.S, Keys.Down);
            SetKeyBinding(InputType.SHIFT_DIMENSION, Keys.R);
            SetKeyBinding(InputType.NEXT_TARGET, Keys.Tab);
            SetKeyBinding(InputType.NEAREST_TARGET, Keys.LeftControl);
            SetKeyBinding(InputType.PAUSE_MENU, Keys.Escape);
            SetKeyBinding(InputType.CORE_MENU, Keys.LeftShift, Keys.RightShift);
            SetKeyBinding(InputType.STOP, Keys.Space);
            SetKeyBinding(InputType.SCREEN_SHOT, Keys.F12);
            SetKeyBinding(InputType.QUICK_SAVE, Keys.F5);
            SetKeyBinding(InputType.QUICK_LOAD, Keys.F6);
            SetKeyBinding(InputType.ACCEPT, Keys.Enter);
        }
        public void ReloadKeysConfig()
        {
            // The old entries are kept so the table can be rebuilt at full enum size before their
            // keys are applied again.
            KeysBindingInfo[] backup = BindingInfo;
            BindingInfo = new KeysBindingInfo[Enum.GetValues(TypeOfInputType).Length];
            foreach (InputType type in Enum.GetValues(TypeOfInputType))
            {
                BindingInfo[(int)type] = new KeysBindingInfo(type);
            }
            // Each entry goes back into the slot of its own InputType, so stored order does not
            // matter, and inputs missing from it stay null.
            foreach (KeysBindingInfo info in backup)
                SetKeyBinding(info.InputType, info.Keys);
        }
        [Serializable]
        public class KeysBindingInfo
        {
            public KeysBindingInfo(){}
            public KeysBindingInfo(InputType inputType)
            {
                InputType = inputType;
                Keys = null;
            }
            public InputType InputType { get; set; }
            public Keys[] Keys { get; set; }
        }
        public void SetKeyBinding(InputType inputType, params Keys[] keys)
        {
            BindingInfo[(int) inputType].Keys = keys;
        }
        public Keys[] GetKeyBinding(InputType inputType)
        {
            // Returns null for an input that was never bound.
            return BindingInfo[(int) inputType].Keys;
        }
    }
}
