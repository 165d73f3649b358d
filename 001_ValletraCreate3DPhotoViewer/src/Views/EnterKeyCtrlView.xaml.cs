using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.ViewModels;


namespace Valletra.Create3DPhotoViewer.Views
{
    public partial class EnterKeyCtrlView : UserControl
    {
        #region Member Variables
        /// <summary>
        /// Length each of Field2, Field3 and Field4 must reach; the key counts as complete only
        /// when all three hold exactly this many characters.
        /// </summary>
        private const int _FieldLength = 5;
        /// <summary>
        /// Field1 is shorter, so a full key has 2-5-5-5 characters, for example
        /// AB-12345-CDE12-XYZ99.
        /// </summary>
        private const int _FirstFieldLength = 2;
        #endregion

        public EnterKeyCtrlView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Any key pressed while either Shift key is held is marked handled and dropped. Letters
        /// and digits from the top row or numpad get through unless the box is already full with
        /// nothing selected; with a selection, the typed character replaces it and the length limit
        /// still holds. Every other key except Left, Right, Back and Tab is dropped.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            
            if (Keyboard.PrimaryDevice.IsKeyDown(Key.LeftShift) || Keyboard.PrimaryDevice.IsKeyDown(Key.RightShift))
            {
                e.Handled = true;
                return;
            }
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)) //_Key0 - _Key9 and _A - _Z)
            {
                TextBox txtBox = (TextBox)sender;
                if (txtBox.Name.CompareTo("Field1") == 0) // first
                    e.Handled =  (txtBox.Text.Length == _FirstFieldLength) && (txtBox.SelectionLength == 0);
                else
                    e.Handled =  (txtBox.Text.Length == _FieldLength) && (txtBox.SelectionLength == 0); 
            }
            else if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Back && e.Key != Key.Tab) //allow navigation
                e.Handled = true;

        }

        /// <summary>
        /// Focus moves only into an empty field, so going back to correct a filled field does not
        /// jump ahead. Passing null does nothing, which is how Field4 ends the chain.
        /// </summary>
        private void FocusToNextField(TextBox nextField)
        {
            if (nextField != null && nextField.Text.Length == 0)
            {
                nextField.Focus();
            }
        }

        /// <summary>
        /// Runs on each key release. If the current field has just reached its length, focus moves
        /// on to the next field. The four lengths are then checked so that the view model always
        /// hears the current state, whether complete or not.
        /// </summary>
        private void OnTextBoxPreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (txtBox.Name.CompareTo("Field1") == 0) // first   
            {
                if (txtBox.Text.Length == _FirstFieldLength)
                    FocusToNextField(Field2);
            }
            else
            {
                if (txtBox.Text.Length == _FieldLength)
                {
                    switch (((TextBox)sender).Name)
                    {
                        case "Field2":  //second
                            FocusToNextField(Field3);
                            break;
                        case "Field3": //third
                            FocusToNextField(Field4);
                            break;
                        case "Field4": //fourth
                            FocusToNextField(null);
                            break;
                    }
                    
                }
            }

            // For example, Field1 "AB", Field2 "12345", Field3 "CDE12" and Field4 "XYZ99" are
            // joined into "AB-12345-CDE12-XYZ99" and passed to OnKeyEntered.
            if ((Field1.Text.Length == _FirstFieldLength) && (Field2.Text.Length == _FieldLength) && (Field3.Text.Length == _FieldLength) && (Field4.Text.Length == _FieldLength))
            {
                if(this.DataContext != null && ((this.DataContext as EnterKeyCtrlViewModel) != null))
                    ((this.DataContext as EnterKeyCtrlViewModel)).OnKeyEntered(string.Format("{0}-{1}-{2}-{3}", Field1.Text, Field2.Text, Field3.Text, Field4.Text));
            }
            else
            {
                ((this.DataContext as EnterKeyCtrlViewModel)).OnKeyEntering();
            }
        }

        private void OnTextBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cleans text however it arrived, keeping only the ASCII letters and digits in their
        /// order, as a second filter after the key handler.
        /// </summary>
        private void OnFieldTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txtBox = sender as TextBox;
                string text = txtBox.Text;
                if (!string.IsNullOrEmpty(text))
                {
                    StringBuilder newCharText = new StringBuilder();
                    for (int index = 0; index < text.Length; index++)
                    {
                        if (((text[index] >= '0') && (text[index] <= '9')) || ((text[index] >= 'a') && (text[index] <= 'z'))
                            || ((text[index] >= 'A') && (text[index] <= 'Z')))
                        {
                            newCharText.Append(text[index]);
                        }
                    }


                    // The text is reassigned only when something was removed. The new Text raises
                    // this handler again, which then finds nothing to strip, so it does not loop.
                    if (text.Length != newCharText.Length) // something is filtered out
                    {
                        txtBox.Text = newCharText.ToString();
                    }
                }
            }

        }
    }
}
