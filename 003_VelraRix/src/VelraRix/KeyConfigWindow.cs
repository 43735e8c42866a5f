/*
 * Builds a key-binding editor at runtime with one row per input type, each row holding a name
 * label, a label listing the bound keys, an Add toggle button and a Clear button. Each row's state
 * lives in an InputBindingInfo stored both in a dictionary and, as a boxed copy, in its buttons'
 * Tag. Clicking Add arms listening for that row, and the next key press is read from the XNA
 * keyboard state and appended. Save writes every row back into the current KeysConfig and saves
 * the config.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Input;
using VelraRix.Configs;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace VelraRix
{
  public partial class KeyConfigWindow : Form
  {
    public KeyConfigWindow()
    {
      InitializeComponent();

      foreach (Inputs.InputType type in Enum.GetValues(typeof(Inputs.InputType)))
      {
        // Stops at the NumInputs marker, so it and any later values get no row.
        if (type == Inputs.InputType.NumInputs)
          break;

        AddInputBox(type);
      }

      KeyDown += KeyConfigWindow_KeyDown;
      // Starts on a real row so the click handlers can uncheck mListeningButtonInfo.AddButton
      // without a null control.
      mListeningButtonInfo = mKeysBindings[Inputs.InputType.PAUSE_MENU];

      // NumInputType counts NumInputs too, so this sizes for one row fewer; for 10 enum values
      // that is 9 * 22 + 80 = 278 pixels, with the buttons 60 pixels above the bottom.
      Height = (NumInputType - 1) * 22 + 80;
      mSave_btn.Top = Height - 60;
      mCancel_btn.Top = Height - 60;

      Icon = Config.Properties.Resources.ApplicationIcon;
    }

    /// <summary>
    /// A struct, so copies are made freely, but every copy shares the same key set and controls, so
    /// changes through any copy show in all of them.
    /// </summary>
    struct InputBindingInfo
    {
      private Inputs.InputType mType;
      private HashSet<Keys> mKeys;
      private Label mStatus_lbl;
      private RadioButton mAdd_btn;
      private Button mClear_btn;

      public InputBindingInfo(Inputs.InputType type, Label statusLabel,
          RadioButton addButton, Button clearButton)
      {
        mType = type;
        mStatus_lbl = statusLabel;
        mAdd_btn = addButton;
        mClear_btn = clearButton;
        mKeys = new HashSet<Keys>();

        // Boxes a copy into each button's Tag so a click handler can get back to its row.
        mAdd_btn.Tag = this;
        mClear_btn.Tag = this;
      }

      public Inputs.InputType InputType { get { return mType; } }

      public Label StatusLabel { get { return mStatus_lbl; } }

      public RadioButton AddButton { get { return mAdd_btn; } }

      public Button ClearButton { get { return mClear_btn; } }

      public HashSet<Keys> Keys { get { return mKeys; } }

      public void Add(Keys key)
      {
        // Keeps at most five keys per input and ignores duplicates.
        if (mKeys.Count > 4 || mKeys.Contains(key))
          return;

        // Joins keys with " - ", so adding A then B shows "A - B".
        if (mKeys.Count > 0)
          mStatus_lbl.Text += " - ";

        mStatus_lbl.Text += key;
        mKeys.Add(key);
      }

      public void Add(Keys[] keys)
      {
        // Inputs with no saved binding pass null here and start empty.
        if (keys == null)
          return;

        foreach (Keys key in keys)
          Add(key);
      }

      public void Clear()
      {
        mStatus_lbl.Text = "";
        mKeys.Clear();
      }

      public void BindToKeysConfig(KeysConfig keysConfig)
      {
        // The array follows the set's own enumeration order, not the order keys were added.
        Keys[] keys = new Keys[mKeys.Count];
        mKeys.CopyTo(keys);
        
        keysConfig.SetKeyBinding(mType, keys);
      }
    }

    private static readonly Type TypeOfInputType = typeof(Inputs.InputType);
    private static readonly int NumInputType = Enum.GetValues(TypeOfInputType).Length;

    private Dictionary<Inputs.InputType, InputBindingInfo> mKeysBindings = new Dictionary<Inputs.InputType, InputBindingInfo>();
    private InputBindingInfo mListeningButtonInfo;

    private bool mListeningForKey = false;

    private void AddInputBox(Inputs.InputType inputType)
    {
      int input = (int)inputType;

      // Rows are 22 pixels apart from an 8-pixel top margin; input 3 lands at y = 74.
      int yOffset = input * 22 + 8;

      Label name_lbl = new Label();
      name_lbl.AutoSize = true;
      name_lbl.Location = new Point(10, yOffset);
      name_lbl.Text = inputType.ToString();
      Controls.Add(name_lbl);

      Label keyStatus_lbl = new Label();
      keyStatus_lbl.AutoSize = true;
      keyStatus_lbl.Location = new Point(140, yOffset);
      Controls.Add(keyStatus_lbl);

      RadioButton add_btn = new RadioButton();
      add_btn.Appearance = Appearance.Button;
      add_btn.TextAlign = ContentAlignment.MiddleCenter;
      add_btn.Text = "Add";
      add_btn.TabStop = false;
      add_btn.Location = new Point(350, yOffset + 2);
      add_btn.Size = new Size(60, 20);
      add_btn.Click += addButton_Click;
      // The Add button also forwards its key presses, since it can hold focus while listening.
      add_btn.KeyDown += KeyConfigWindow_KeyDown;
      Controls.Add(add_btn);

      Button clear_btn = new Button();
      clear_btn.Text = "Clear";
      clear_btn.TabStop = false;
      clear_btn.Location = new Point(425, yOffset + 2);
      clear_btn.Size = new Size(60, 20);
      clear_btn.Click += clearButton_Click;
      Controls.Add(clear_btn);

      InputBindingInfo bindingInfo = new InputBindingInfo(inputType, keyStatus_lbl, add_btn, clear_btn);
      // Prefills the row from the currently loaded configuration.
      bindingInfo.Add(StartupConfig.CurrentConfig.KeysConfig.GetKeyBinding(inputType));
      mKeysBindings.Add(inputType, bindingInfo);
    }

    private void addButton_Click(object sender, EventArgs e)
    {
      // Unchecks the previously armed button first so only one Add button stays pressed.
      mListeningButtonInfo.AddButton.Checked = false;
      
      RadioButton clickedButton = sender as RadioButton;

      // A second click on the armed button disarms it instead of re-arming.
      if (clickedButton == mListeningButtonInfo.AddButton && mListeningForKey)
      {
        mListeningForKey = false;
      }
      else
      {
        clickedButton.Checked = true;
        mListeningButtonInfo = (InputBindingInfo)clickedButton.Tag;
        mListeningForKey = true;
      }
    }

    private void clearButton_Click(object sender, EventArgs e)
    {
      mListeningButtonInfo.AddButton.Checked = false;

      Button clickedButton = sender as Button;

      // Clear also makes this row the current one and stops any listening.
      mListeningButtonInfo = (InputBindingInfo)clickedButton.Tag;
      mListeningButtonInfo.Clear();

      mListeningForKey = false;
    }

    private void KeyConfigWindow_KeyDown(object sender, KeyEventArgs e)
    {
      if (mListeningForKey)
      {
        KeyboardState keyboardState = Keyboard.GetState();
        Keys[] pressedKeys = keyboardState.GetPressedKeys();

        // If XNA reports no key down, listening stays armed for the next press.
        if (pressedKeys.Length > 0)
        {
          // Takes only the first reported key, even if several are held.
          foreach (Keys key in pressedKeys)
          {
            mListeningButtonInfo.Add(key);
            break;
          }
          mListeningForKey = false;
          mListeningButtonInfo.AddButton.Checked = false;
        }
      }
    }

    private void mSave_btn_Click(object sender, EventArgs e)
    {
      KeysConfig keysConfig = StartupConfig.CurrentConfig.KeysConfig;
      // Writes every row, so cleared rows store an empty array.
      foreach (InputBindingInfo bindingInfo in mKeysBindings.Values)
        bindingInfo.BindToKeysConfig(keysConfig);

      StartupConfig.CurrentConfig.Save();
    }
  }
}
