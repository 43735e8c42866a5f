/*
 * Runs the in-game screen: it builds and owns a GameWorld, sends each input event either to the
 * core pie menu or to the world, and draws a HUD over the world. Player events become short fading
 * notifications stacked in the bottom-right corner, capped at three, with repeats folded into one
 * counted line. Holding the left button starts free flight after a short delay, and chevrons are
 * drawn toward the mouse. Update advances the world, timers, pulse value and notifications only
 * while no other screen has focus. Draw then reads that state to place the notifications, the
 * target marker, its health bar and the end-game message.
 */
using System;
using System.Collections.Generic;
using Alnetix.UI.Controls;
using Alnetix.World.Configurations;
using Alnetix.World.Controllers;
using Alnetix.World.GameObjects;
using Alnetix.World.Inventories;
using VelraRix.Configs;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Inputs;
using Alnetix.World;
using Alnetix.Persistence;
using Alnetix.Sound;

namespace Alnetix.UI.Screens
{
    /// <summary>
    /// Input is ignored while GameWorld.IsAcceptingInput is false. While the pie menu is visible,
    /// continuous, discrete and scroll input go to the menu instead of the world.
    /// </summary>
    class GameplayScreen : Screen
    {

        /// <summary>
        /// One HUD line that fades in, stays, then fades out, driven by one Update call per frame.
        /// Text lines are matched by NotificationString and atom pickup lines by AtomType, so
        /// repeats can bump a counter instead of adding a line.
        /// </summary>
        class Notification
        {

            /// <summary>
            /// The phase sets what Update does when the timer runs past zero.
            /// </summary>
            enum Direction { TransitionIn, Show, TransitionOut };

            const int TRANSITION_IN_DURATION = 5;
            /// <summary>
            /// The fade-out takes five times as many updates as the fade-in: 25 against 5.
            /// </summary>
            const int TRANSITION_OUT_DURATION = TRANSITION_IN_DURATION * 5;
            const int VISIBLE_DURATION = 80;

            public const int HEIGHT = 18;
            readonly Color TEXT_COLOR = Color.White;

            /// <summary>
            /// Passing an atom type makes this a pickup line whose count starts at 1. Plain text
            /// starts at 0 and keeps the text as its match key. Pickup lines leave
            /// NotificationString null, so text lookups never match them.
            /// </summary>
            public Notification(string text, ConfigType? atomCollected)
            {
                AtomType = atomCollected;
                NotificationCount = atomCollected.HasValue ? 1 : 0;
                if (!atomCollected.HasValue)
                    NotificationString = text;
                // The label spans the whole viewport and is right-aligned, so where the text ends
                // depends only on the x offset given to Draw.
                label = new Label(0, 0, UIEngine.ViewportWidth, HEIGHT, text);
                label.Offset = Vector2.Zero;
                label.Font = font;
                label.TextAlignment = ContentAlignment.MiddleRight;
                // MaxWidth is shared by all notifications and only grows here or in ChangeText.
                // The 23 pixels of padding size the background box drawn behind the stack.
                if (label.TextWidth + 23 > MaxWidth)
                    MaxWidth = label.TextWidth + 23;
                direction = Direction.TransitionIn;
                timer = TRANSITION_IN_DURATION;
            }

            /// <summary>
            /// Field initializers run before the constructor body, so the font is already loaded
            /// when the constructor assigns it to the label.
            /// </summary>
            readonly SpriteFont font = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, "Fonts\\NotificationFont");

            int timer;
            Direction direction;
            Label label;
            bool remove;

            /// <summary>
            /// Reset to 0 by the screen's Update whenever the list becomes empty or is cleared.
            /// </summary>
            public static int MaxWidth { get; set; }
            /// <summary>
            /// Read by the screen's Draw to fade the background box along with the notifications.
            /// </summary>
            public byte Alpha { get { return label.TextColor.A; } }
            public ConfigType? AtomType { get; set; }
            public int NotificationCount { get; set; }
            public string NotificationString { get; set; }

            /// <summary>
            /// Returns true exactly once, on the update that ends the fade-out; the label is
            /// disposed at that moment. Full life: 6 updates fading in, 81 shown, 26 fading out.
            /// </summary>
            public bool Update()
            {
                timer--;
                switch (direction)
                {
                    case Direction.TransitionIn:
                        // The timer counts 4,3,2,1,0 while fading in, giving alpha fractions 0.2
                        // to 1.0 (about 51 to 255). At -1 the line switches to Show at full
                        // colour.
                        if (timer < 0)
                        {
                            timer = VISIBLE_DURATION;
                            direction = Direction.Show;
                            label.TextColor = TEXT_COLOR;
                        }
                        else
                            label.TextColor = new Color(TEXT_COLOR, (byte)MathHelper.Lerp(0, 255, (TRANSITION_IN_DURATION - timer) / (float)TRANSITION_IN_DURATION));
                        break;
                    case Direction.TransitionOut:
                        // The fade-out runs 255 down to 0 over timer values 24..0. The line is
                        // flagged for removal when the timer reaches -1.
                        if (timer < 0)
                        {
                            remove = true;
                            Dispose();
                        }
                        else
                            label.TextColor = new Color(TEXT_COLOR, (byte)MathHelper.Lerp(255, 0, (TRANSITION_OUT_DURATION - timer) / (float)TRANSITION_OUT_DURATION));
                        break;
                    case Direction.Show:
                        // Alpha is left unchanged on the switch update; the fade starts on the
                        // next call.
                        if (timer < 0)
                        {
                            timer = TRANSITION_OUT_DURATION;
                            direction = Direction.TransitionOut;
                        }
                        break;
                }
                return remove;
            }

            public void Dispose()
            {
                label.Dispose();
            }

            /// <summary>
            /// Called for a repeat: jumps straight to Show at full opacity with a fresh 80-update
            /// timer, so a repeated line never fades while repeats keep coming. NotificationString
            /// is not changed, so later repeats still match the original text.
            /// </summary>
            public void ChangeText(string text)
            {
                direction = Direction.Show;
                label.Text = text;
                label.TextColor = TEXT_COLOR;
                timer = VISIBLE_DURATION;
                if (label.TextWidth + 23 > MaxWidth)
                    MaxWidth = label.TextWidth + 23;
            }

            /// <summary>
            /// The position is an offset for the full-width, right-aligned label, not the left edge
            /// of the text.
            /// </summary>
            public void Draw(Vector2 position)
            {
                label.Position = position;
                label.Draw();
            }

        }

        const string END_GAME_MSG = "You have been ejected from this visualization";
        /// <summary>
        /// Once the list holds this many, adding a new line disposes and drops the oldest (index
        /// 0).
        /// </summary>
        const int MAX_NOTIFICATIONS = 3;

        /// <summary>
        /// Subtracted after the message size, so the text ends 5 pixels past the right edge
        /// horizontally and 15 pixels above the bottom.
        /// </summary>
        readonly Vector2 END_GAME_MSG_OFFSET = new Vector2(-5f, 15f);

        Texture2D freeFlightTexture, targetingTexture, healthbarInnerTexture, notificationBoxTexture;

        /// <summary>
        /// Distances from screen centre, in ascending order, where each free-flight chevron is
        /// drawn. flightIndicatorLevel is the highest index reached, or -1 for none.
        /// </summary>
        List<int> freeFlightIndicatorIncrements = new List<int>();
        int flightIndicatorLevel;

        PieMenu pieMenu;
        Vector2 oldMousePos;

        GameWorld gameWorld;
        DifficultyLevel difficultyLevel;
        int saveSlot;

        List<Notification> notifications;
        Rectangle notificationBoxRect;

        GameplayTutorial tutorialManager;
        SavedGame savedGame;

        /// <summary>
        /// Pulse value that moves between about 0.75 and 1.25 by 0.02 per update. Draw uses its
        /// fractional part to blink the end-game cursor.
        /// </summary>
        float mTime;
        bool target_grow = true;

        /// <summary>
        /// -1 while the game is running; set to 600 when the player reaches the end game, then
        /// counts down to 0 and stays there. Any value of 0 or more hides the normal HUD.
        /// </summary>
        int endGameTimer = -1;

        /// <summary>
        /// Counts down once per update after a left-button press; free flight starts when it
        /// reaches 0. A release sets it to -1, which cancels the countdown.
        /// </summary>
        float waitToMoveTime;

        Vector2 targetingTextureOffset, freeFlightTextureOffset;
        Color freeFlightIndicatorColor;

        /// <summary>
        /// When a saved game is given, its difficulty wins over the difficultyLevel argument.
        /// </summary>
        public GameplayScreen(DifficultyLevel difficultyLevel, int saveSlot, SavedGame savedGame)
            : base()
        {
            cursorType = CursorType.Reticle;

            this.savedGame = savedGame;
            if (savedGame != null)
                this.difficultyLevel = savedGame.DifficultyLevel;
            else
                this.difficultyLevel = difficultyLevel;
            this.saveSlot = saveSlot;

            ShowLoadingScreen = true;
        }

        public sealed override void Initialize()
        {
            bgmType = BGMType.Game;
            gameWorld = new GameWorld();
            // The player event handlers below read the static GameWorld.Player, so they are
            // attached only after the world has been initialized with the difficulty, slot and
            // save.
            gameWorld.Initialize(difficultyLevel, saveSlot, savedGame);

            GameWorld.Player.ClusterObtained += new ClusterUpdatedEventHandler(Player_ClusterObtained);
            GameWorld.Player.ProfileObtained += new ProfileUpdatedEventHandler(Player_ProfileObtained);
            GameWorld.Player.OnMessageReceived += new PlayerEventMessageHandle(Player_OnMessageReceived);
            GameWorld.Player.PlayerObject.ItemPickedUp += new ItemPickedUpEventHandler(PlayerObject_ItemPickedUp);

            freeFlightTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\freeFlightIndicator");
            targetingTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\Triangle");
            healthbarInnerTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\healthbarInner");
            notificationBoxTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\notificationBox");

            // Targeting origin: horizontal centre, three fifths of the way down the texture. The
            // free-flight origin is the texture's right edge at mid-height, so the arrow tip sits
            // on the drawn point and rotates around it.
            targetingTextureOffset = new Vector2(targetingTexture.Width / 2f, 3 * targetingTexture.Height / 5f);
            freeFlightTextureOffset = new Vector2(freeFlightTexture.Width, freeFlightTexture.Height / 2);

            // Anchored to the bottom-right corner. Draw overwrites its width and X from
            // Notification.MaxWidth each frame.
            notificationBoxRect = new Rectangle(UIEngine.ViewportWidth - notificationBoxTexture.Width, UIEngine.ViewportHeight - notificationBoxTexture.Height, notificationBoxTexture.Width, notificationBoxTexture.Height);

            // Thresholds must stay ascending: UpdateFreeFlightIndicator searches from the end for
            // the largest one reached, and Draw indexes this list up to that level.
            freeFlightIndicatorIncrements.Add(80);
            freeFlightIndicatorIncrements.Add(110);
            freeFlightIndicatorIncrements.Add(145);
            freeFlightIndicatorIncrements.Add(190);
            freeFlightIndicatorIncrements.Add(240);
            freeFlightIndicatorIncrements.Add(300);
            freeFlightIndicatorIncrements.Add(375);

            freeFlightIndicatorColor = new Color(Color.White, 0.75f);

            pieMenu = container.Add(new PieMenu(0, 0, 800, 600));
            pieMenu.AlignmentWithinContainer = ContentAlignment.MiddleCenter;
            pieMenu.Visible = false;

            notifications = new List<Notification>();
            // A new game asks whether to show the tutorial. A loaded game resumes the tutorial
            // unless its state is already Finish.
            if (savedGame == null)
            {
                // ask on whether to show tutorial
                PromptScreen ps = new PromptScreen(300, 120, DialogStyle.YesNo, "Show the gameplay tutorial?");
                ps.ScreenClosed += new ScreenClosedEventHandler(ps_ScreenClosed);
                UIEngine.AddScreen(ps);
            }
            else if (savedGame.TutorialState != TutorialState.Finish)
                tutorialManager = new GameplayTutorial(savedGame);

        }

        /// <summary>
        /// Yes starts the tutorial with savedGame, which is null on this path because the prompt is
        /// only shown for new games. No marks the tutorial finished and saves at once. Any other
        /// result changes nothing.
        /// </summary>
        void ps_ScreenClosed(Screen screen)
        {
            PromptScreen ps = (PromptScreen)screen;
            switch (ps.Result)
            {
                case DialogResult.Yes:
                    tutorialManager = new GameplayTutorial(savedGame);
                    break;
                case DialogResult.No:
                    GameWorld.TutorialState = TutorialState.Finish;
                    GameWorld.SaveGame();
                    break;
            }
        }

        public sealed override void Uninitialize()
        {
            if (tutorialManager != null)
                tutorialManager.Uninitialize();
            gameWorld.Uninitialize();
        }

        void Player_OnMessageReceived(string message)
        {
            ShowNotification(message);
        }

        /// <summary>
        /// The article is "an" only when the lower-cased type name starts with "a"; every other
        /// name gets "a".
        /// </summary>
        void PlayerObject_ItemPickedUp(Atom atom)
        {
            string a = atom.ConfigType.ToString().ToLower();
            ShowNotification("Picked up " + (a.StartsWith("a") ? "an " : "a ") + a + " atom", atom.ConfigType);
        }

        void Player_ProfileObtained(Profile profile)
        {
            ShowNotification(profile.ControllerCore.ConfigType.ToString() + " core obtained");
        }

        void Player_ClusterObtained(ClusterConfiguration config)
        {
            ShowNotification(config.Name + " unlocked");
        }

        /// <summary>
        /// Looks from newest to oldest for a line with the same original text. A match gets its
        /// count raised, its text rewritten and is moved to the end, which is the bottom row. Text
        /// lines start at count 0, so the first repeat reads "(1x)" and the next "(2x)".
        /// </summary>
        void ShowNotification(string text)
        {
            Notification n = null;
            for (int i = notifications.Count - 1; i >= 0; i--)
            {
                n = notifications[i];
                if (n.NotificationString == text)
                {
                    n.NotificationCount++;
                    n.ChangeText(text + " (" + n.NotificationCount.ToString() + "x)");
                    notifications.RemoveAt(i);
                    notifications.Add(n);
                    return;
                }
            }
            if (notifications.Count == MAX_NOTIFICATIONS)
            {
                notifications[0].Dispose();
                notifications.RemoveAt(0);
            }
            notifications.Add(new Notification(text, null));
        }

        /// <summary>
        /// Same flow as the text overload, but keyed on atom type; text lines have a null AtomType
        /// and never match. Pickup lines start at count 1, so the second pickup of a type reads
        /// "Picked up 2 … atoms".
        /// </summary>
        void ShowNotification(string text, ConfigType atomCollected)
        {
            Notification n = null;
            for (int i = notifications.Count - 1; i >= 0; i--)
            {
                n = notifications[i];
                if (n.AtomType == atomCollected)
                {
                    n.NotificationCount++;
                    n.ChangeText("Picked up " + n.NotificationCount.ToString() + " " + atomCollected.ToString().ToLower() + " atoms");
                    notifications.RemoveAt(i);
                    notifications.Add(n);
                    return;
                }
            }
            if (notifications.Count == MAX_NOTIFICATIONS)
            {
                notifications[0].Dispose();
                notifications.RemoveAt(0);
            }
            notifications.Add(new Notification(text, atomCollected));
        }

        public sealed override void ContinuousInputPressed(InputType type, InputSource source)
        {
            if (!GameWorld.IsAcceptingInput)
                return;
            if (pieMenu.Visible)
            {
                pieMenu.ContinuousInputPressed(type, source);
                return;
            }
            gameWorld.ContinuousInputPressed(type, source);
        }

        /// <summary>
        /// Release handling runs before routing; menu-specific cases are handled here before the
        /// press handler's routing applies.
        /// </summary>
        public sealed override void DiscreteInputReleased(InputType type, InputSource source)
        {
            if (!GameWorld.IsAcceptingInput)
                return;

            if (type == InputType.LEFT_BUTTON)
            {
                this.waitToMoveTime = -1;
                GameWorld.Player.IsFreeFlight = false;
            }
            else if (type == InputType.CORE_MENU)
            {
                // Closing the core menu restores the cursor and the mouse position saved on press.
                cursorType = CursorType.Reticle;
                pieMenu.Visible = false;
                InputController.SetMousePosition(oldMousePos);
                // A chosen slice is mapped to the profile whose core type has that integer value.
                // Releasing with no slice selected opens the customization screen instead.
                if (pieMenu.ActiveSlice > -1)
                {
                    Player player = GameWorld.Player;
                    Profile profile = player.Inventory.Profiles.Find(p => (int)p.ControllerCore.ConfigType == pieMenu.ActiveSlice);
                    if (profile != null)
                        player.SwitchCoreProfile(profile);
                }
                else
                    UIEngine.AddScreen(new CustomizationScreen());
            }

            // On a core-menu release the menu is already hidden here, so that release also reaches
            // the world.
            if (pieMenu.Visible)
            {
                pieMenu.DiscreteInputReleased(type, source);
                return;
            }
            gameWorld.DiscreteInputReleased(type, source);
        }

        public sealed override void DiscreteInputPressed(InputType type, InputSource source)
        {

            if (!GameWorld.IsAcceptingInput)
                return;
            // A successful quick save also falls through to the routing at the end of this method.
            if (type == InputType.QUICK_SAVE)
            {
                if (GameWorld.SaveGame())
                    ShowNotification("Game saved!");
            }
            else if (type == InputType.QUICK_LOAD)
            {
                // Every screen, this one included, is removed before loading, so the load yields a
                // fresh GameplayScreen. A failed load returns to the main menu. The slot is only
                // recorded as the last save slot when the load succeeded.
                int saveSlot = GameWorld.SaveSlot;
                SoundEngine.Play(UISoundEffect.ProfileSelected);
                UIEngine.RemoveAllScreens();
                SavedGame sg = SavedGame.Load(saveSlot);
                if (sg != null)
                {
                    var c = StartupConfig.CurrentConfig;
                    c.LastSaveSlot = saveSlot;
                    c.Save();
                    UIEngine.AddScreen(new GameplayScreen(sg.DifficultyLevel, saveSlot, sg));
                }
                else
                    UIEngine.AddScreen(new MainMenu());
                // Returns so no further routing reaches this removed screen.
                return;
            }
            else if (type == InputType.PAUSE_MENU)
            {
                // Free flight and the pie menu are turned off before the pause menu takes focus.
                GameWorld.Player.IsFreeFlight = false;
                pieMenu.Visible = false;
                cursorType = CursorType.Reticle;
                // paused
                UIEngine.AddScreen(new PauseMenu());
                return;
            }
            else if (type == InputType.LEFT_BUTTON && !pieMenu.Visible)
                waitToMoveTime = 8;
            else if (type == InputType.CORE_MENU)
            {
                GameWorld.Player.IsFreeFlight = false;
                // The press saves the mouse position and recentres the pointer for the menu. The
                // matching release puts the pointer back.
                oldMousePos = InputController.MousePos;
                InputController.CenterMouse(false);
                pieMenu.Visible = true;
                cursorType = CursorType.None;
            }
            if (pieMenu.Visible)
            {
                pieMenu.DiscreteInputPressed(type, source);
                return;
            }
            gameWorld.DiscreteInputPressed(type, source);

        }

        public sealed override void MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            if (!GameWorld.IsAcceptingInput)
                return;
            // The chevron level is recomputed on every move during free flight, even while the pie
            // menu has the input.
            if (GameWorld.Player.IsFreeFlight)
                UpdateFreeFlightIndicator();
            if (pieMenu.Visible)
            {
                pieMenu.MousePositionChanged(currPos, posDelta);
                return;
            }
            gameWorld.MousePositionChanged(currPos, posDelta);
        }

        public sealed override void MouseScrollValueChanged(int currValue, int scrollDelta)
        {

            if (!GameWorld.IsAcceptingInput)
                return;
            if (pieMenu.Visible)
            {
                pieMenu.MouseScrollValueChanged(currValue, scrollDelta);
                return;
            }
            gameWorld.MouseScrollValueChanged(currValue, scrollDelta);

        }

        public sealed override void InputPressedTwice(InputType type, InputSource source)
        {
            if (!GameWorld.IsAcceptingInput)
                return;
            gameWorld.InputPressedTwice(type, source);

        }

        public sealed override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // A covering screen stops the world from drawing; a focused screen, such as the pause
            // menu, stops it from updating.
            GameWorld.PauseDraw = coveredByOtherScreen;
            GameWorld.PauseUpdate = otherScreenHasFocus;

            // When paused, don't update
            if (!otherScreenHasFocus)
            {
                gameWorld.Update(gameTime);
                // Impossible mode runs a second world update, so the world advances twice per
                // frame.
                if (StartupConfig.CurrentConfig.ImpossibleMode)
                    gameWorld.Update(gameTime);

                // A 600-update countdown starts once, the first time IsEndGame is seen with the
                // timer at -1. After that the timer stays at 0.
                if (endGameTimer > 0)
                    endGameTimer--;
                else if (endGameTimer < 0 && GameWorld.Player.IsEndGame)
                    endGameTimer = 10 * 60;
                // The decrement comes before the zero test. The field's initial 0 therefore
                // becomes -1 without starting free flight, and a countdown of 8 fires once, on its
                // eighth update.
                if (waitToMoveTime > -1)
                    waitToMoveTime--;
                if (waitToMoveTime == 0)
                {
                    GameWorld.Player.IsFreeFlight = true;
                    UpdateFreeFlightIndicator();
                }

                if (tutorialManager != null)
                    tutorialManager.Update();

                // Moves mTime back and forth between about 0.75 and 1.25, 0.02 per update.
                if (target_grow == true)
                {
                    mTime = mTime + 0.02f;
                    if (mTime > 1.25)
                        target_grow = false;
                }
                else
                {
                    mTime = mTime - 0.02f;
                    if (mTime < 0.75)
                        target_grow = true;
                }

                // Update advances each notification, and RemoveAll drops those whose fade-out just
                // finished.
                notifications.RemoveAll(n => n.Update());
                if (notifications.Count == 0)
                    Notification.MaxWidth = 0;
            }
            else
            {
                // While another screen has focus, every notification is disposed and discarded, so
                // none survive a trip to the pause menu.
                foreach (Notification n in notifications)
                    n.Dispose();
                notifications.Clear();
                Notification.MaxWidth = 0;
            }

            if (otherScreenHasFocus || coveredByOtherScreen)
                GameWorld.Player.IsFreeFlight = false;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        public sealed override void Draw()
        {

            gameWorld.Draw();

            UIEngine.Begin();

            {

                // Once the end-game countdown is running, no tutorial, notifications, free-flight
                // chevrons or target marker are drawn. The message itself appears only when the
                // timer reaches 0.
                if (endGameTimer >= 0)
                {
                    if (endGameTimer == 0)
                    {
                        string msg = END_GAME_MSG;
                        // With mTime between about 0.75 and 1.25, the fractional part is above 0.5
                        // only while mTime is under 1. The trailing underscore therefore blinks
                        // with the pulse.
                        if (mTime - (int)mTime > 0.5f)
                            msg += '_';
                        // Measured without the underscore, so the text does not shift when the
                        // underscore toggles.
                        UIEngine.DrawStringUnshadowed(msg, new Vector2(UIEngine.ViewportWidth, UIEngine.ViewportHeight) - UIEngine.MeasureString(END_GAME_MSG) - END_GAME_MSG_OFFSET, Color.Black, UIEngine.FPSFont);
                    }
                }
                else
                {

                    if (!OtherScreenHasFocus)
                    {

                        if (tutorialManager != null)
                            tutorialManager.Draw();

                        // Draw tab for notifications
                        int notificationCount = notifications.Count;
                        if (notificationCount > 0)
                        {
                            notificationBoxRect.Width = Notification.MaxWidth;
                            notificationBoxRect.X = UIEngine.ViewportWidth - Notification.MaxWidth;
                            // The box fades with whichever is more opaque, the oldest or the
                            // newest notification.
                            UIEngine.DrawTexture(notificationBoxTexture, notificationBoxRect, new Color(255, 255, 255, Math.Max(notifications[0].Alpha, notifications[notificationCount - 1].Alpha)));
                            // The newest line sits lowest. With three lines the rows are 10+54,
                            // 10+36 and 10+18 pixels above the bottom edge. The x offset of -10
                            // pulls the right-aligned text 10 pixels in from the right edge.
                            for (int i = 0; i < notificationCount; i++)
                                notifications[i].Draw(new Vector2(-10, -10 + UIEngine.ViewportHeightF - (notificationCount - i) * Notification.HEIGHT));
                        }
                    }
                    if (GameWorld.Player.IsFreeFlight)
                    {
                        Vector2 centerPos = InputController.ScreenCenter;
                        Vector2 mouseDelta = InputController.MouseDeltaFromCenter;
                        // Nothing is drawn while the mouse sits exactly at the centre, because a
                        // zero vector cannot be normalized into a direction.
                        if (mouseDelta.X != 0 || mouseDelta.Y != 0)
                        {
                            mouseDelta.Normalize();
                            float rotation = (float)Math.Atan2(mouseDelta.Y, mouseDelta.X);
                            // One chevron is drawn per level reached, each larger than the last.
                            // At level 2, chevrons are placed 80, 110 and 145 pixels out at scales
                            // 0.4, 0.475 and 0.55. At level -1 the loop draws nothing.
                            for (int i = 0; i <= flightIndicatorLevel; i++)
                            {
                                float scale = 0.4f + 0.075f * i;
                                Vector2 pos = centerPos + mouseDelta * freeFlightIndicatorIncrements[i];
                                UIEngine.DrawTexture(freeFlightTexture, pos, freeFlightIndicatorColor, rotation, freeFlightTextureOffset, scale);
                            }
                        }
                    }
                    if (!OtherScreenHasFocus && GameWorld.IsInitialized)
                    {
                        var plyObj = GameWorld.Player.PlayerObject;
                        var target = plyObj.Target;
                        if (target != null)
                        {
                            float distance = target.DistanceTo(plyObj);

                            Color targetColor = target.DiffuseColor;

                            bool onScreen;
                            int depth;
                            Vector2 position = GameWorld.Camera.GetScreenPos(target.Position, true, out onScreen, out depth); ;
                            if (onScreen)
                            {
                                // The marker shrinks with distance but stays between 0.1 and 0.5.
                                // Distance 400 gives 0.25; 100 or closer gives 0.5; beyond 1000
                                // gives 0.1.
                                float scale = MathHelper.Clamp(100f / distance, 0.1f, 0.5f);
                                float healthProportion = target.Health / target.MaxHealth;

                                UIEngine.DrawTexture(targetingTexture, position, targetColor, 0f, targetingTextureOffset, scale);
                                // The bar's full width is 128 pixels times the marker scale. At
                                // scale 0.25 and half health it is 16 pixels wide and 4 pixels
                                // tall.
                                float barWidth = scale * 128f * healthProportion;
                                float barHeight = scale * 16f;

                                // The bar is centred under the marker. Its colour runs from red to
                                // yellow over the lower half of health and from yellow to green
                                // over the upper half. At 0.75 it is halfway between yellow and
                                // green.
                                UIEngine.DrawTexture(
                                    healthbarInnerTexture,
                                    new Rectangle(
                                        (int)(position.X - barWidth / 2),
                                        (int)(position.Y + (targetingTextureOffset.Y - 46) * scale),
                                        (int)barWidth,
                                        (int)barHeight),
                                    healthProportion > 0.5f
                                        ? UIEngine.Lerp(Color.Yellow, Color.Green, (healthProportion - 0.5f) / 0.5f)
                                        : UIEngine.Lerp(Color.Red, Color.Yellow, healthProportion / 0.5f));
                            }
                            else
                            {
                                // When the target is off screen, the returned position is handled
                                // as an offset from the screen centre with y pointing up. It is
                                // converted to screen coordinates, and the arrow is rotated to
                                // point along that offset in the target's colour.
                                Vector2 indicatorPos = new Vector2(position.X + UIEngine.ViewportWidthOverTwoF, UIEngine.ViewportHeightOverTwoF - position.Y);
                                float rotation = (float)Math.Atan2(-position.Y, position.X);
                                UIEngine.DrawTexture(freeFlightTexture, indicatorPos, targetColor, rotation, freeFlightTextureOffset, 1f);
                            }
                        }
                    }
                }
            }
            UIEngine.End();

            base.Draw();

        }

        /// <summary>
        /// Distance starts 10 pixels in from the mouse's offset from centre and is matched against
        /// the thresholds from largest to smallest. A mouse 130 pixels out gives 120 and level 1.
        /// Under 90 pixels no threshold is reached and the level stays -1.
        /// </summary>
        private void UpdateFreeFlightIndicator()
        {
            int dist = (int)InputController.MouseDeltaFromCenter.Length() - 10;
            flightIndicatorLevel = -1;
            for (int i = freeFlightIndicatorIncrements.Count - 1; i >= 0; i--)
                if (dist >= freeFlightIndicatorIncrements[i])
                {
                    flightIndicatorLevel = i;
                    break;
                }
        }

    }
}
