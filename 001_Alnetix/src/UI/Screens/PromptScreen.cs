  /*
   * Builds a popup with a prompt label and Yes/No or Yes/No/Cancel buttons, stores the chosen
   * answer in Result and closes itself through ExitScreen. The pause-menu input counts as Cancel,
   * or as No when there is no Cancel button.
   */
  using System;
  using Alnetix.UI.Controls;
  using Microsoft.Xna.Framework;
  using Inputs;

  namespace Alnetix.UI.Screens {
      /// <summary>
      /// The screen that prompts for user to answer a variety of questions.
      /// </summary>
      class PromptScreen : Screen {
          /// <summary>
          /// Holds DialogResult.Cancel (value 0) by default until a button handler sets it.
          /// </summary>
          DialogResult result;
          DialogStyle style;
          
          public DialogResult Result {
              get { return result; }
          }

          public PromptScreen(float w, float h, DialogStyle style, string prompt) {
              // Marks the screen as a popup, so Screen.Draw dims what lies behind it, and gives it
              // a 150 ms fade-in.
              this.IsPopup = true;
              this.transitionOnTime = TimeSpan.FromMilliseconds(150);
              this.style = style;

              Container mainContainer = container.Add(new Container(float.NegativeInfinity, float.NegativeInfinity, w, h));
              mainContainer.Style = ControlStyle.CreateFromFolder(@"Textures\UI\Dialogs");

              Label lblPrompt = mainContainer.Add(new Label(float.NegativeInfinity, 0, w, 50, prompt));
              lblPrompt.TextAlignment = ContentAlignment.MiddleCenter;

              // Container containing choice buttons
              mainContainer = mainContainer.Add(new Container(0, 120, style == DialogStyle.YesNo ? 210 : 320, 50));
              // The button row is sized to fit its buttons: two 100-wide buttons with a 10-pixel
              // gap need 210, three need 320, and the row is anchored to the bottom centre of the
              // dialog.
              mainContainer.AlignmentWithinContainer = ContentAlignment.BottomCenter;
              Button btnYes = mainContainer.Add(new Button(0, 0, 100, 40, "Yes"));
              btnYes.Click += btnYes_Click;

              Button btnNo = mainContainer.Add(new Button(110, 0, 100, 40, "No"));
              btnNo.Click += btnNo_Click;

              if (style == DialogStyle.YesNoCancel) {
                  Button btnCancel = mainContainer.Add(new Button(220, 0, 100, 40, "Cancel"));
                  btnCancel.Click += btnCancel_Click;
              }
          }

          void btnYes_Click(Button sender, InputType type, InputSource source) {
              result = DialogResult.Yes;
              ExitScreen();
          }

          void btnNo_Click(Button sender, InputType type, InputSource source) {
              result = DialogResult.No;
              ExitScreen();
          }

          void btnCancel_Click(Button sender, InputType type, InputSource source) {
              result = DialogResult.Cancel;
              ExitScreen();
          }

          public override void DiscreteInputPressed(InputType type, Inputs.InputSource source) {
              if (type == InputType.PAUSE_MENU) {
                  // The click handlers ignore their sender, so passing null works; once the input
                  // has answered the dialog, it is not forwarded to the base.
                  if (style == DialogStyle.YesNoCancel)
                      this.btnCancel_Click(null, type, source);
                  else
                      this.btnNo_Click(null, type, source);
              }
              else
                  base.DiscreteInputPressed(type, source);
          }
      }

      enum DialogResult {
          Cancel = 0,
          Yes = 1,
          No = 2
      }
      enum DialogStyle {
          YesNo = 0,
          YesNoCancel = 1
      }

      delegate void ScreenClosedEventHandler(Screen screen);
      delegate void ScreenClosingEventHandler(Screen screen);
  }
