using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using Valletra.Create3DPhotoViewer.Utils;

namespace Valletra.Create3DPhotoViewer.CustomControls
{
    /// <summary>
    /// Interaction logic for UpDownSpinner.xaml
    /// </summary>
    public partial class UpDownSpinner : System.Windows.Controls.UserControl
    {
        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public UpDownSpinner()
        {
           // The DataContext is set before InitializeComponent so that the ValueString and
           // MaxLength bindings in the XAML resolve against this control itself.
           DataContext = this;
            InitializeComponent();

            // This must follow InitializeComponent, because PART_EditableTextBox is only assigned
            // once the XAML has been loaded.
            AttachTextBoxEvents();
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Class destructor
        /// </summary>
        ~UpDownSpinner()
        {
            DetachTextBoxEvents();
        }

        #endregion

        #region Dependency Properties and Other variables

        //-------------------------------------------------------------------
        #region Minimum

        /// <summary>
        /// The minimum limit of the Value property, i.e. the smallest allowed value for Value. 
        /// Increasing Minimum above Maximum sets Maximum to the new Minimum.
        /// </summary>
        public decimal Minimum
        {
            get { return (decimal)GetValue(MinimumProperty); }
            set 
            {
                // This cross-adjustment only runs when the property is set through this wrapper. A
                // binding or a direct SetValue skips it.
                SetValue(MinimumProperty, value);
                // Minimum has increased beyond the current Maximum -> increase Maximum accordingly
                if (Minimum > Maximum)
                {                   
                    Maximum = Minimum;
                }
            }
        }

        // If you want to read a property value and don't have a reference to the DependencyObject you can use the static Registration method
        // instead of the property wrapper, i.e. double x = (double)myButton.GetValue(IsPressedProperty);

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
          "Minimum",
          typeof(decimal),
          typeof(UpDownSpinner),
          new UIPropertyMetadata(DefaultMinimum, new PropertyChangedCallback(OnRangeChanged)));
        #endregion

        //-------------------------------------------------------------------
        #region Maximum

        /// <summary>
        /// The maximum limit of the Value property, i.e. the biggest allowed value for Value.
        /// Decreasing Maximum below Minimum sets Minimum to the new Maximum.
        /// </summary>
        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumProperty); }
            set 
            {
                // This cross-adjustment only runs when the property is set through this wrapper. A
                // binding or a direct SetValue skips it.
                SetValue(MaximumProperty, value);
                // Maximum has decreased below the current Minimum -> decrease Minimum accordingly
                if (Minimum > Maximum)
                {                   
                    Minimum = Maximum;
                }
            }
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
          "Maximum",
          typeof(decimal),
          typeof(UpDownSpinner),
          new UIPropertyMetadata(DefaultMaximum, new PropertyChangedCallback(OnRangeChanged)));

        /// <summary>
        /// A new Minimum or Maximum coerces Value again, so it stays within the range.
        /// </summary>
        private static void OnRangeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            obj.CoerceValue(ValueProperty);
        }
        #endregion

        //----------------------------
        private const decimal DefaultMinimum = 0;
        private const decimal DefaultMaximum = 100;        

        //---------------------------------------------------------------
        #region Increment

        /// <summary>
        /// The value that will be added or substracted to the Value property when pressing the 
        /// up or down button. 
        /// It is constrained to positive values, i.e. Increment > 0.
        /// </summary>
        public decimal Increment
        {
            get { return (decimal)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        private static bool IsValidIncrement(object value)
        {
            // Zero and negative increments fail validation, so SetValue throws for them and
            // Increment always stays above 0.
            return ((decimal)value) > 0;
        }

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
          "Increment",
          typeof(decimal),
          typeof(UpDownSpinner),
          new UIPropertyMetadata(DefaultIncrement), new ValidateValueCallback(IsValidIncrement));

        private const decimal DefaultIncrement = 1;
        #endregion

        //-------------------------------------------------------------------
        #region Value

        /// <summary>
        /// Store the Value as a decimal to maintain range constraints
        /// </summary>
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set 
            {
                SetValue(ValueProperty, value); 
            }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
          "Value",
          typeof(decimal),
          typeof(UpDownSpinner),
          new UIPropertyMetadata(DefaultValue, new PropertyChangedCallback(OnValueChanged), new CoerceValueCallback(ConstrainToRange)));

        public bool IsDecimalComma
        {
            get
            {
                // This is read on every call, so the separator follows the shared setting each
                // time the text is refreshed.
                return UtilityFunctions.UseDecimalComma;
            }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UpDownSpinner ctrl = (UpDownSpinner)obj;
            ctrl.UpdateValueString();
        }

        private const decimal DefaultValue = 0;

        #endregion

        //---------------------------------------------------------------
        #region private function used: ConstrainToRange
        /// <summary>
        /// Coerces the specified value to fit into the specified Minimum and Maximum range.
        /// </summary>
        /// <param name="value">The value to constrain into the range.</param>
        /// <returns>The modified value such it fits into the Minimum and Maximum range.</returns>
        private static object ConstrainToRange(DependencyObject obj, object value)
        {
            UpDownSpinner ctrl = (UpDownSpinner)obj;
            return ctrl.ConstrainToRange((decimal)value);
        }

        protected decimal ConstrainToRange(decimal value)
        {
            // The value is clamped into [Minimum, Maximum]. For example, with 0..100, the value
            // 150 becomes 100 and -3 becomes 0.
            decimal ret = Math.Max(Minimum, Math.Min(Maximum, value));
            if(!DisplayDecimalFormat)
            {
                // Round the decimal in order to get rid of the decimal places
                ret = Decimal.Round(ret);
            }
            return ret;
        }
        #endregion

        #region ValueString

        public string ValueString
        {
            get { return (string)GetValue(ValueStringProperty);}
            set { SetValue(ValueStringProperty, value); }
        }

        /// <summary>
        /// The default string is "0", which matches DefaultValue written with the invariant
        /// culture.
        /// </summary>
        public static readonly DependencyProperty ValueStringProperty = DependencyProperty.RegisterAttached(
            "ValueString",
            typeof(string),
            typeof(UpDownSpinner),
            new UIPropertyMetadata(DefaultValue.ToString(CultureInfo.InvariantCulture), new PropertyChangedCallback(OnValueStringChanged), new CoerceValueCallback(ConstrainToRangeString)), new ValidateValueCallback(ValidateValueString));

        //---------------------------------
        //When ValueString Changes store result in value, we store it there
        //so the UI doesn't update too frequently, ValueString is of type string
        //so it can be bound to the UI
        private static void OnValueStringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            UpDownSpinner ctrl = (UpDownSpinner)obj;
            // An unparsable string leaves Value at its current value, because the current Value is
            // passed as the fallback. Parsed text is clamped to Minimum and Maximum before it is
            // stored.
            ctrl.SetValue(ValueProperty, ctrl.TextToValue((string)args.NewValue, ctrl.Value));
        }

        //---------------------------------
        //Ensure the Value we store is always   
        //>= Minimum and <= Maximum. Stores the result
        //in ValueString(string value) that is bound
        //to the Textbox.Text property

        private static object ConstrainToRangeString(DependencyObject obj, object value)
        {
            UpDownSpinner ctrl = (UpDownSpinner)obj;
            // The stored string is the clamped number, not the typed text. For example, with a
            // range of 0..100, "150" is coerced to "100". ToString uses the current culture here.
            return ctrl.ConstrainToRange(ctrl.TextToValue((string)value, ctrl.Value)).ToString();
        }

        private static bool ValidateValueString(object value)
        {
            string stringValue = value as string;
            if (stringValue == null)
            {
                return false;
            }
            Decimal d;
            // The text is parsed with the current culture. A null or unparsable string fails
            // validation, and WPF then rejects the SetValue with an exception instead of storing
            // the string.
            bool ret = Decimal.TryParse(stringValue, out d);

            return ret;
        }

        //---------------------------------
        //Refresh ValueString from Value, appending a decimal
        //place when the decimal format is displayed
        private void UpdateValueString()
        {
            // decimal.ToString keeps the scale of the value, so 5.0m gives "5.0" and 5m gives "5".
            // The text is only padded when no separator is present.
            string valueText = Value.ToString();
            if (valueText.Contains(".") || valueText.Contains(",") || !DisplayDecimalFormat)
            {
                SetValue(ValueStringProperty, Value.ToString());
            }
            else
            {
                // A whole number gets one zero decimal place when the decimal format is shown. For
                // example, 5 becomes "5.0", or "5,0" when the comma is in use.
                SetValue(ValueStringProperty, Value.ToString() + (IsDecimalComma ? DecimalCommaFormat : DecimalPointFormat));
            }
        }

        #endregion

        //---------------------------------------------------------------
        #region IsEditable

        /// <summary>
        /// Enables or disables user editing via the textbox. 
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
          "IsEditable",
          typeof(bool),
          typeof(UpDownSpinner), new UIPropertyMetadata(true));

        #endregion

        //---------------------------------------------------------------
        #region private functions for IsEditable
        //---------------------------------
        private void AttachTextBoxEvents()
        {
            PART_EditableTextBox.PreviewTextInput += PART_EditableTextBox_PreviewTextInput;
            PART_EditableTextBox.LostFocus += PART_EditableTextBox_LostFocus;            
        }

        private void DetachTextBoxEvents()
        {
            PART_EditableTextBox.PreviewTextInput -= PART_EditableTextBox_PreviewTextInput;
            PART_EditableTextBox.LostFocus -= PART_EditableTextBox_LostFocus;
        }
        //--------------------------------
        //PreviewTextInput prior to the Textbox processing it, 
        //we can stop anything happening in the textbox
        //if we set handled to true
        private void PART_EditableTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (true == IsEditable)
            {
                // Setting Handled to true drops the typed characters before the TextBox sees them.
                // When IsEditable is false, the input is not filtered here at all.
                e.Handled = !AreCharsAcceptable(PART_EditableTextBox.Text, e.Text);
            }
        }

        //--------------------------------
        //Ensure the Value we store is constrained within the range
        //applied by the TextToValue method                
        private void PART_EditableTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (true == IsEditable)
            {
                // The typed text is committed only when focus leaves the box. Text that cannot be
                // parsed falls back to the current Value.
                Value = TextToValue(PART_EditableTextBox.Text, Value);
                PART_EditableTextBox.Text = ValueString = Value.ToString();

                // The text is padded the same way as in UpdateValueString. For example, "7" is
                // shown as "7.0" when the decimal format is displayed.
                if(!PART_EditableTextBox.Text.Contains(".") && !PART_EditableTextBox.Text.Contains(",") && DisplayDecimalFormat)
                {
                    PART_EditableTextBox.Text = ValueString + (IsDecimalComma ? DecimalCommaFormat : DecimalPointFormat);
                }
            }
        }

        //--------------------------------
        //Ensure the text is valid
        //all characters are digits
        //or a decimal point if one doesn't already exist
        //or Maximum>0 and + added or Minimum<0 and - added
        private bool AreCharsAcceptable(string existingText, string text)
        {
            if (string.IsNullOrEmpty(text))
            { return true; }
            NumberFormatInfo fmt = CultureInfo.CurrentCulture.NumberFormat;
            foreach (char ch in text)
            {
                // A character passes only if it is a digit, a negative sign while Minimum < 0, a
                // positive sign while Maximum > 0, or a single decimal separator of the current
                // culture while the decimal format is shown.
                if (
                     (!char.IsDigit(ch)) &&
                     (!fmt.NegativeSign.Contains(ch.ToString()) || Minimum >= 0) &&
                     (!fmt.PositiveSign.Contains(ch.ToString()) || Maximum <= 0) &&
                     !(DisplayDecimalFormat && !existingText.Contains(fmt.NumberDecimalSeparator) && fmt.NumberDecimalSeparator == ch.ToString())

                     )
                {
                    return false;
                }
            }
            return true;
        }

        //----------------------------------------
        private decimal TextToValue(string text, decimal fallback)
        {
            decimal newValue = Decimal.Zero;
            if (Decimal.TryParse(text, out newValue))
            {
                return ConstrainToRange(newValue); 
            }
            else
            {
                return fallback; 
            }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register(
          "MaxLength",
          typeof(int),
          typeof(UpDownSpinner),
          new UIPropertyMetadata(DefaultMaxLength));

        #endregion

        #endregion

        //---------------------------------------------------------------
        #region Increase and Decrease Command
        /// <summary>
        /// Increase Command definition
        /// </summary>

        private static RoutedCommand _IncreaseCommand = null;
        public static RoutedCommand IncreaseCommand
        {
            get { return _IncreaseCommand; }
        }

        static UpDownSpinner()
        {
            _IncreaseCommand = new RoutedCommand("IncreaseCommand", typeof(UpDownSpinner));
            _DecreaseCommand = new RoutedCommand("DecreaseCommand", typeof(UpDownSpinner));
            // Class command bindings apply to every instance. The static constructor creates the
            // commands before any XAML references them through x:Static.
            CommandManager.RegisterClassCommandBinding(typeof(UpDownSpinner),
                new CommandBinding(IncreaseCommand, ExecuteIncreaseCommand, CanIncreaseCommand));
            CommandManager.RegisterClassCommandBinding(typeof(UpDownSpinner),
              new CommandBinding(DecreaseCommand, ExecuteDecreaseCommand, CanDecreaseCommand));
        }
        //---------------------------------
        private static void CanIncreaseCommand(object target, CanExecuteRoutedEventArgs args)
        {
            UpDownSpinner spinner = target as UpDownSpinner;
            // A step is allowed only when a whole increment still fits. For example, with Value
            // 98, Increment 5 and Maximum 100, the button is disabled even though 98 < 100.
            args.CanExecute = (spinner.Value < spinner.Maximum) && (spinner.Value + spinner.Increment <= spinner.Maximum);
        }

        //---------------------------------
        private static void ExecuteIncreaseCommand(object target, ExecutedRoutedEventArgs args)
        {
            UpDownSpinner spinner = target as UpDownSpinner;
            // The Value setter goes through coercion, so the result is clamped and, without the
            // decimal format, rounded.
            spinner.Value = spinner.Value + spinner.Increment;
        }

        //---------------------------------
        // ensure focus moves if button gets disabled while it has focus
        private void IncreaseButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is moved only when the button being disabled currently holds it. Otherwise the
            // keyboard focus is left alone.
            if ((false == (bool)e.NewValue) && (_IncreaseButton.IsFocused))
            {
                SwitchFocus(_DecreaseButton);
            }
        }

        /// <summary>
        /// Decrease Command definition
        /// </summary>

        private static RoutedCommand _DecreaseCommand = null;
        public static RoutedCommand DecreaseCommand
        {
            get { return _DecreaseCommand; }
        }

        //---------------------------------
        private static void CanDecreaseCommand(object target, CanExecuteRoutedEventArgs args)
        {
            UpDownSpinner spinner = target as UpDownSpinner;
            // A step is allowed only when a whole increment still fits. For example, with Value 2,
            // Increment 5 and Minimum 0, the button is disabled.
            args.CanExecute = (spinner.Value > spinner.Minimum) && (spinner.Value - spinner.Increment >= spinner.Minimum);
        }

        //---------------------------------
        private static void ExecuteDecreaseCommand(object target, ExecutedRoutedEventArgs args)
        {
            UpDownSpinner spinner = target as UpDownSpinner;
            spinner.Value = spinner.Value - spinner.Increment;
        }

        //---------------------------------
        // ensure focus moves if button gets disabled while it has focus
        private void DecreaseButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((false == (bool)e.NewValue) && (_DecreaseButton.IsFocused))
            {
                SwitchFocus(_IncreaseButton);
            }
        }

        //---------------------------------
        // helper functions
        private void SwitchFocus(ButtonBase button)
        {
            // workaround: The BeginInvoke is required, because the RepeatButton state is not updated correctly, if the event happens
            //             in the context of the this.IsEnabledChanged event
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Windows.Threading.DispatcherOperationCallback(delegate(object param)
                      {
                          // The param argument is the button passed as the last argument to
                          // BeginInvoke.
                          Keyboard.Focus(param as UIElement);
                          // DispatcherOperationCallback must return an object; the return value is
                          // not used.
                          return null; // just to match the dispatcher delegate
                      }), button);
        }
        #endregion
        //---------------------------------------------------------------
        #region display decimal format
        public bool DisplayDecimalFormat { get; set; }

        /// <summary>
        /// The default caps the text box at 4 characters, which still fits inputs such as "99.5" or
        /// "-100".
        /// </summary>
        private const int DefaultMaxLength = 4;

        /// <summary>
        /// These suffixes are appended to whole numbers so that one decimal place is always shown.
        /// </summary>
        private string DecimalPointFormat = ".0";
        private string DecimalCommaFormat = ",0";
        #endregion
    }
}
