/*
 * Walks the player through gameplay one TutorialState step at a time. mState is the current step
 * and mNewState the pending one. The input and player-object handlers act only while the two are
 * equal; a matching action appends "Well Done" and sets the pending step. Update then counts
 * mAlpha down, and when it runs out it commits the step through State. State clears the messages,
 * publishes the step to GameWorld and adds that step's text, while some steps schedule their
 * successor at once. Draw stacks the messages near the top of the screen, fading them as the
 * countdown ends. Call the static Initialize first so key placeholders are filled.
 */
using System;

namespace Alnetix.UI.Controls
{
    using Alnetix.Persistence;
    using Alnetix.World;
    using Alnetix.World.GameObjects;
    using Alnetix.World.Particles;

    using Inputs;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Alnetix.Graphics;
    using System.Collections.Generic;

    /// <summary>
    /// Draw tutorial for Gameplay
    /// </summary>
    class GameplayTutorial
    {
        /// <summary>
        /// One message, split into lines, with its total height computed once when it is built.
        /// </summary>
        private struct TutorialMessage
        {
            private string[] mMessage;
            private float mHeight;
            public TutorialMessage(string message)
            {
                mMessage = message.Split('\n');
                mHeight  = 0;
                foreach (string str in mMessage)
                {
                    // Height is the sum of each line's measured height.
                    mHeight += UIEngine.MeasureString(str).Y;
                }
            }

            public float Height
            {
                get { return mHeight; }
            }

            /// <summary>
            /// y is the top of the first line and advances by each line's height.
            /// </summary>
            public void Draw(float y, byte alpha, SpriteFont font)
            {
                Vector2 size;
                foreach (string str in mMessage)
                {
                    size = UIEngine.MeasureString(str);
                    // Each line is centred and snapped to whole pixels: in an 800-wide viewport, a
                    // 300-wide line starts at x = 250.
                    UIEngine.DrawString(str, new Vector2((int)(UIEngine.ViewportWidthF / 2 - size.X / 2), (int)y),
                        new Color(Color.White, alpha), font);
                    y += size.Y;
                }
            }
        }

        /// <summary>
        /// Looked up by (int)TutorialState, so the order must follow the enum. Entries with {0} or
        /// {1} are formatted in place by Initialize.
        /// </summary>
        private static string[] TUTORIAL_MESSAGES = new string[]{
            "Welcome to the subatomic visualization of your world.\nThis free energy core will act as your vessel in exploration.\nUse {0} to accelerate, and {1} to decelerate.",
            "Try strafing left and right by pressing {0} or {1}.",
            "Use the circular reticle on screen to adjust your direction.\nAs you hold the left mouse button, the core will turn towards the reticle.",
            "If you find yourself moving too quickly,\npressing {0} will stop the core completely.",
            "You can collect free energy by moving close to them\nFree energy can replenish your core.",
            "You can use your energy to discharge sparks that damage and break apart other molecules.\nRight click to discharge sparks.",
            "Press {0} to cycle through nearby molecules.",
            "Now try discharging sparks at the targeted molecule.",
            "When a molecule gets hit by charge, it loses some of its own energy.\nWatch the brightness of your core.\nIf it loses all energy, you will be ejected from this visualization.",
            "The light in the distance represents the center of the dimension.\nLarger, more adept molecules are attracted to this energy.\nExistence will grow more difficult as you approach the dimension's center.",
            "Now go look for atoms in this dimension. Atoms can be found floating around \nin the dimension or obtained from killing another molecule.\nLike free floating energy, they will be attracted to you when you get close to them",
            "Atoms are the building blocks of the molecular world.\nYou can customize your core in the customization screen.\nTo open the customization screen, try holding down the middle click button",
            "Just like there are seven types of base atoms, there are seven parallel dimensions\nin this visualization of your atomic reality. Each dimension reflects a specific\ntype of atom, and you will find free floating atoms of that type.",
            "To switch to a different reality, move the targeting reticle until it is over the tinged\nclouds in the distance.  Press {0} to switch between realities.",
            "Congratulation! You have finished our tutorial.\nHowever, there many more secrets to the game that we have not told you about.\nTry to conquer all realities and see if you can unlock all secrets of our game!"
            };

        /// <summary>
        /// mState is the current step. mNewState is the step to switch to, and it differs from
        /// mState only while a switch is counting down.
        /// </summary>
        private TutorialState mState;
        private TutorialState mNewState;

        private List<TutorialMessage> mMessage = new List<TutorialMessage>();

        // For toning down notification
        private int mAlpha = 255;

        private SpriteFont font;

        public GameplayTutorial(SavedGame savedGame)
        {
            // Without a save the tutorial starts at the first step; otherwise it resumes the saved
            // step.
            mNewState = savedGame == null ? TutorialState.ForwardBackward : savedGame.TutorialState;
            // Assigning mNewState first makes the two equal after State runs, so handlers are live
            // at once. State may still schedule a successor for the steps that advance on their
            // own.
            State = mNewState;

            GameWorld.TutorialState = mState;

            font = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, @"Fonts\NotificationFont");

            // Global input hooks; Uninitialize removes these two.
            InputController.DiscreteInputPressed  += new InputDetectedHandler(DiscreteInputPressed);
            InputController.DiscreteInputReleased += new InputDetectedHandler(DiscreteInputReleased);

            // Player-object events drive the steps that need energy pickups, atom pickups or
            // damage.
            ControllerObject po = GameWorld.Player.PlayerObject;
            po.Damaged   += new ControllerObjectDamagedEventHandler(playerObject_Damaged);
            po.EnergyPickedUp += new EnergyPickedUpEventHandler(playerObject_EnergyPickedUp);
            po.ItemPickedUp += new ItemPickedUpEventHandler(PlayerObject_ItemPickedUp);
        }

        /// <summary>
        /// Stops the reactions to input when the game ends.
        /// </summary>
        public void Uninitialize()
        {
            // A new delegate instance unsubscribes correctly because delegates compare equal by
            // target and method.
            InputController.DiscreteInputPressed  -= new InputDetectedHandler(DiscreteInputPressed);
            InputController.DiscreteInputReleased -= new InputDetectedHandler(DiscreteInputReleased);
        }

        public static void Initialize()
        {
            // Replaces the templates in the shared array, so the key names read on the first call
            // are the ones that stay. If this is never called, the messages show raw placeholders.
            TUTORIAL_MESSAGES[(int)TutorialState.ForwardBackward] = string.Format(TUTORIAL_MESSAGES[(int)TutorialState.ForwardBackward],
                InputController.GetMappedKey(InputType.MOVE_FORWARD), InputController.GetMappedKey(InputType.MOVE_BACKWARD));
            TUTORIAL_MESSAGES[(int)TutorialState.SideStrafe] = string.Format(TUTORIAL_MESSAGES[(int)TutorialState.SideStrafe],
                InputController.GetMappedKey(InputType.STRAFE_LEFT), InputController.GetMappedKey(InputType.STRAFE_RIGHT));
            TUTORIAL_MESSAGES[(int)TutorialState.Stopping] = string.Format(TUTORIAL_MESSAGES[(int)TutorialState.Stopping],
                InputController.GetMappedKey(InputType.STOP));
            TUTORIAL_MESSAGES[(int)TutorialState.Targeting] = string.Format(TUTORIAL_MESSAGES[(int)TutorialState.Targeting],
                InputController.GetMappedKey(InputType.NEXT_TARGET));
            TUTORIAL_MESSAGES[(int)TutorialState.ShiftDimension] = string.Format(TUTORIAL_MESSAGES[(int)TutorialState.ShiftDimension],
                InputController.GetMappedKey(InputType.SHIFT_DIMENSION));
        }

        private TutorialState State
        {
            get { return mState; }
            set
            {
                // Committing a step drops the old text, including any "Well Done".
                mState = value;
                GameWorld.TutorialState = mState;

                mMessage.Clear();

                // exclude the finish state for messaging
                if (mState == TutorialState.Finish)
                {
                    return;
                }

                // The text is chosen by indexing the message table with the step.
                AddMessage(TUTORIAL_MESSAGES[(int)mState]);

                // These four steps need no action from the player. Each schedules its successor
                // right away with mAlpha = 1000: the text stays opaque for about 745 updates, then
                // fades over 255. Other steps reset the countdown to 255.
                switch (mState)
                {
                    case TutorialState.LosingHealth:
                        mNewState = TutorialState.DimensionCenter;
                        mAlpha = 1000;
                        break;
                    case TutorialState.DimensionCenter:
                        mNewState = TutorialState.FindAtom;
                        mAlpha = 1000;
                        break;
                    case TutorialState.ExplainReality:
                        mNewState = TutorialState.ShiftDimension;
                        mAlpha = 1000;
                        break;
                    case TutorialState.Congratuation:
                        mNewState = TutorialState.Finish;
                        mAlpha = 1000;
                        break;
                    default:
                        mAlpha = 255;
                        break;
                }
            }
        }

        // switch tutorial state when player does something
        public void DiscreteInputPressed(InputType type, InputSource source)
        {
            // Ignores input while a switch is pending, so one action cannot skip several steps.
            if (mState != mNewState) 
            {
                return;
            }

            // Each step waits for its own action; inputs meant for other steps do nothing.
            switch (mState)
            {
                case TutorialState.ForwardBackward:
                    if (type == InputType.MOVE_FORWARD || type == InputType.MOVE_BACKWARD)
                    {
                        AddWellDoneMessage(TutorialState.SideStrafe);
                    }
                    break;
                case TutorialState.SideStrafe:
                    if (type == InputType.STRAFE_LEFT || type == InputType.STRAFE_RIGHT)
                    {
                        AddWellDoneMessage(TutorialState.MoveReticle);
                    }
                    break;
                case TutorialState.Stopping:
                    if (type == InputType.STOP)
                    {
                        AddWellDoneMessage(TutorialState.EnergyCollecting);
                    }
                    break;
                case TutorialState.Firing:
                    if (type == InputType.RIGHT_BUTTON)
                    {
                        AddWellDoneMessage(TutorialState.Targeting);
                    }
                    break;
                case TutorialState.Targeting:
                    if (type == InputType.NEXT_TARGET)
                    {
                        AddWellDoneMessage(TutorialState.Attacking);
                    }
                    break;
                // The atom step advances when CORE_MENU is pressed, the input that opens
                // customization.
                case TutorialState.PickupAtom:
                    if (type == InputType.CORE_MENU)
                    {
                        AddWellDoneMessage(TutorialState.ExplainReality);
                    }
                    break;
                case TutorialState.ShiftDimension:
                    if (type == InputType.SHIFT_DIMENSION)
                    {
                        AddWellDoneMessage(TutorialState.Congratuation);
                    }
                    break;
            }
        }

        public void DiscreteInputReleased(InputType type, InputSource source)
        {
            if (mState != mNewState) 
            {
                return;
            }

            switch (mState)
            {
                // The reticle step is the only one checked on release: releasing the left button
                // advances it.
                case TutorialState.MoveReticle:
                    if (type == InputType.LEFT_BUTTON)
                    {
                        AddWellDoneMessage(TutorialState.Stopping);
                    }
                    break;
            }
        }

        private void PlayerObject_ItemPickedUp(Atom atom)
        {
            if (mState != mNewState) 
            {
                return;
            }

            switch (mState)
            {
                // Any atom picked up during FindAtom advances the step.
                case TutorialState.FindAtom:
                    AddWellDoneMessage(TutorialState.PickupAtom);
                    break;
            }
        }

        private void playerObject_EnergyPickedUp(EnergyParticle energy)
        {
            if (mState != mNewState) 
            {
                return;
            }

            switch (mState)
            {
                case TutorialState.EnergyCollecting:
                    AddWellDoneMessage(TutorialState.Firing);
                    break;
            }
        }

        private void playerObject_Damaged(ControllerObject attacker, ControllerObject damageReceiver, Vector3 shotDirection)
        {
            if (mState != mNewState) 
            {
                return;
            }

            switch (mState)
            {
                // Counts only damage that the player deals.
                case TutorialState.Attacking:
                    if (attacker.IsPlayer)
                    {
                        AddWellDoneMessage(TutorialState.LosingHealth);
                    }
                    break;
            }
        }

        /// <summary>
        /// Appends to the step's text instead of replacing it, so both are shown during the
        /// countdown. Setting mNewState blocks the handlers until the switch.
        /// </summary>
        private void AddWellDoneMessage(TutorialState newState)
        {
            AddMessage("Well Done");
            mNewState = newState;
        }

        private void AddMessage(string message)
        {
            mMessage.Add(new TutorialMessage(message));
        }

        public void Update()
        {
            if (mNewState != mState)
            {
                // Only switch state after some time has passed
                if (mAlpha-- <= 0)
                {
                    State = mNewState;
                }
            }
        }

        public void Draw()
        {
            if (mMessage.Count == 0) return;

            const float OFFSET = 20;
            float height;
            // Countdown values above 255 clamp to fully opaque.
            byte alpha = (byte)System.Math.Min(255, mAlpha);
            float yPos = OFFSET;
            foreach (TutorialMessage msg in mMessage)
            {
                msg.Draw(yPos, alpha, font);
                height = msg.Height;
                // Messages start 20 pixels from the top with a 5-pixel gap between them.
                yPos += height + 5;
            }
        }
    }
}
