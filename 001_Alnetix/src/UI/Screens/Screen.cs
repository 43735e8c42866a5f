  /*
   * Gives each screen a root container covering the viewport, with a centred inner container for
   * its content, and forwards input, update and drawing to that tree. Update moves
   * transitionPosition toward 0 while the screen is shown and toward 1 while it is covered or
   * exiting, and Draw, TransitionAlpha and Visible are all derived from that value. ExitScreen
   * either removes the screen at once or sets isExiting so Update can fade it out first. Both
   * paths raise ScreenClosing before removal through UIEngine.RemoveScreen and ScreenClosed after
   * it.
   */
  using System;
  using System.Linq;
  using Alnetix.UI.Controls;
  using Microsoft.Xna.Framework;
  using Inputs;
  using Microsoft.Xna.Framework.Graphics;

  namespace Alnetix.UI.Screens {
      /// <summary>
      /// The base class of all game screens.
      /// </summary>
      class Screen {
          #region Events
          public event ScreenClosedEventHandler ScreenClosed;
          public event ScreenClosedEventHandler ScreenClosing;
          #endregion

          protected TimeSpan transitionOffTime = TimeSpan.Zero;
          protected TimeSpan transitionOnTime = TimeSpan.Zero;
          /// <summary>
          /// Starts at 1, fully off, so a new screen fades in over transitionOnTime; with a zero
          /// time, the first Update snaps it to 0.
          /// </summary>
          private float transitionPosition = 1;

          /// <summary>
          /// Whether the background UI screen should be faded back
          /// </summary>
          private bool isPopup;

          private bool isExiting;
          private bool coveredByOtherScreen;
          private bool otherScreenHasFocus;

          private ScreenState screenState;
          protected Alnetix.Sound.BGMType bgmType = Alnetix.Sound.BGMType.Game;

          protected Container container;
          /// <summary>
          /// Root of the control tree; Uninitialize disposes it and sets it to null, which is why
          /// the input, update and draw forwarders check for null.
          /// </summary>
          Container mainContainer;

          protected CursorType cursorType;

          public Screen() {
              this.mainContainer = new Container(0, 0, UIEngine.ViewportWidth, UIEngine.ViewportHeight);
              // Subclasses add their controls to container, which is centred within the
              // full-viewport root.
              this.container = mainContainer.Add(new Container(UIEngine.UI_SCREEN_RECT));
              container.AlignmentWithinContainer = ContentAlignment.MiddleCenter;
          }

          public virtual void Initialize() { }
          public virtual void Uninitialize() {
              mainContainer.Dispose();
              mainContainer = null;
          }

          #region Input events
          public virtual void ContinuousInputPressed(InputType type, InputSource source) {
              if (mainContainer != null)
                  mainContainer.ContinuousInputPressed(type, source);
          }

          public virtual void DiscreteInputReleased(InputType type, InputSource source) {
              if (mainContainer != null)
                  mainContainer.DiscreteInputReleased(type, source);
          }

          public virtual void DiscreteInputPressed(InputType type, InputSource source) {
              if (mainContainer != null)
                  mainContainer.DiscreteInputPressed(type, source);
          }

          public virtual void InputPressedTwice(InputType type, InputSource source) {
              if (mainContainer != null)
                  mainContainer.InputPressedTwice(type, source);
          }

          public virtual void MousePositionChanged(Vector2 currPos, Vector2 posDelta) {
              if (mainContainer != null)
                  mainContainer.MousePositionChanged(currPos, posDelta);
          }

          public virtual void MouseScrollValueChanged(int currValue, int scrollDelta) {
              if (mainContainer != null)
                  mainContainer.MouseScrollValueChanged(currValue, scrollDelta);
          }
          #endregion

          #region Draw and update
          public virtual void Draw() {
              if (coveredByOtherScreen)
                  return;

              UIEngine.Begin();

              // A popup dims the screens behind it by two thirds of its own alpha, so a fully
              // shown popup fades them by 170 of 255; no dimming is drawn while another screen has
              // focus.
              if (isPopup && !otherScreenHasFocus)
                  UIEngine.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

              if (mainContainer != null)
                  mainContainer.Draw();

              UIEngine.End();
          }

          public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,  bool coveredByOtherScreen)
          {
              this.otherScreenHasFocus = otherScreenHasFocus;
              this.coveredByOtherScreen = coveredByOtherScreen;

              // An exiting screen keeps transitioning off each frame; once the position reaches 1,
              // it removes itself and raises ScreenClosed.
              if (isExiting) {
                  screenState = ScreenState.TransitionOff;

                  if (!UpdateTransition(gameTime, transitionOffTime, 1)) {
                      UIEngine.RemoveScreen(this);
                      OnScreenClosed();
                  }
              }
              else if (coveredByOtherScreen) {
                  if (UpdateTransition(gameTime, transitionOffTime, 1))
                      screenState = ScreenState.TransitionOff;
                  else
                      screenState = ScreenState.Hidden;
              }
              else if (UpdateTransition(gameTime, transitionOnTime, -1))
                  screenState = ScreenState.TransitionOn;
              else
                  screenState = ScreenState.Active;

              if (mainContainer != null)
                  mainContainer.Update(gameTime);
          }

          /// <summary>
          /// Moves transitionPosition by the fraction of the transition time that elapsed this
          /// frame, returns true while the position is strictly between 0 and 1, and clamps it once
          /// it passes an end. For a 150 ms fade-in at about 16.7 ms per frame the step is about
          /// 0.111, so the position reaches 0 after nine frames; a zero time moves a full step at
          /// once.
          /// </summary>
          private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction) {
              float transitionDelta;

              if (time == TimeSpan.Zero)
                  transitionDelta = 1;
              else
                  transitionDelta = (float) (gameTime.ElapsedGameTime.TotalMilliseconds /
                      time.TotalMilliseconds);

              transitionPosition += transitionDelta * direction;

              // Did we reach the end of the transition?
              if (transitionPosition > 0 && transitionPosition < 1)
                  return true;
              else {
                  transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                  return false;
              }
          }

          public void ExitScreen() {
              // With no fade-out, the screen is removed immediately; otherwise Update finishes the
              // fade, then removes the screen and raises ScreenClosed later.
              if (TransitionOffTime == TimeSpan.Zero) {
                  OnScreenClosing();
                  UIEngine.RemoveScreen(this);
                  OnScreenClosed();
              }
              else {
                  OnScreenClosing();
                  isExiting = true;
              }
          }

          public void ClearFocus() {
              // Unlike the forwarders, this does not check mainContainer, so it must be called
              // before Uninitialize runs.
              mainContainer.HasFocus = false;
          }
          #endregion

          #region Event raisers
          protected virtual void OnScreenClosed() {
              if (ScreenClosed != null)
                  ScreenClosed(this);
          }

          protected virtual void OnScreenClosing() {
              if (ScreenClosing != null)
                  ScreenClosing(this);
          }
          #endregion

          #region Properties

          public bool ShowLoadingScreen {
              get;
              set;
          }

          public CursorType CursorType {
              get { return cursorType; }
          }

          /// <summary>
          /// The BGM to be played while this screen is active.
          /// </summary>
          public Alnetix.Sound.BGMType BgmType {
              get { return bgmType; }
          }

          public bool IsPopup {
              get { return isPopup; }
              protected set { isPopup = value; }
          }

          public byte TransitionAlpha {
              // Inverts the transition position: 0 gives 255 and 1 gives 0, while 0.5 gives 127
              // because the byte cast truncates 127.5.
              get { return (byte) (255 - TransitionPosition * 255); }
          }

          public TimeSpan TransitionOffTime {
              get { return transitionOffTime; }
              set { transitionOffTime = value; }
          }

          public TimeSpan TransitionOnTime {
              get { return transitionOnTime; }
              set { transitionOnTime = value; }
          }

          /// <summary>
          /// Gets the current position of the screen transition, ranging
          /// from zero (fully active, no transition) to one (transitioned
          /// fully off to nothing).
          /// </summary>
          public float TransitionPosition {
              get { return transitionPosition; }
              protected set { transitionPosition = value; }
          }

          public bool OtherScreenHasFocus {
              get { return otherScreenHasFocus; }
          }

          /// <summary>
          /// Gets whether or not this screen is visible at all.
          /// </summary>
          public bool Visible {
              get {
                  // A transitioning screen counts as visible only while TransitionAlpha exceeds
                  // 127, that is while the position is below about 0.5; Hidden never counts.
                  return
                      screenState == ScreenState.Active ||
                      (screenState == ScreenState.TransitionOff && TransitionAlpha > 127) ||
                      (screenState == ScreenState.TransitionOn && TransitionAlpha > 127);
              }
          }
          #endregion
      }
  }
