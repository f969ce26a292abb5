/*
 * Implements a numeric up/down box whose text in spinnerText is the working value: arrow buttons,
 * Up/Down keys and the mouse wheel step it by Steps within Minimum and Maximum, formatted to
 * Precision decimals. Return and loss of focus first clamp the text with Validate.
 * RaiseValueChanged then parses the text and, only when it differs from oldValue, writes it to the
 * SpinnerValue dependency property and fires ValueChanged. Setting SpinnerValue from outside goes
 * through its property-changed callback, which refreshes oldValue and the text without firing
 * ValueChanged. Typed characters are filtered so only digits, and optionally a dot or space, get
 * in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using DorveTra.Common;

namespace DorveTra.CommonControls
{
    /// <summary>
    /// Interaction logic for Spinner.xaml
    /// </summary>
    public partial class Spinner : UserControl
    {
        #region Events
        public delegate void ValueChangedHandler(object sender, EventArgs e);
        /// <summary>
        /// Backing delegate for ValueChanged; it is null until a handler is added and is invoked
        /// only from RaiseValueChanged.
        /// </summary>
        private ValueChangedHandler _valueChanged;
        public event ValueChangedHandler ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Last value taken as committed; RaiseValueChanged compares the parsed text against it so
        /// an unchanged value raises no event.
        /// </summary>
        private double oldValue = 0.0;
        private string _valueFormatter = "0";
        //Precision indicates number of decimal digits needed
        private int _precision = 0;
        #endregion

        #region Constructor
        public Spinner()
        {
            InitializeComponent();

            Precision = 0;
            Steps = 1;
            // At construction, properties set in markup are not applied yet, so Minimum is still
            // its default of 0 here; Spinner_Loaded checks again once they are.
            spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture);

            this.Loaded += new RoutedEventHandler(Spinner_Loaded);
            DataObject.AddCopyingHandler(spinnerText, new DataObjectCopyingEventHandler(NoDragCopy));
        }
        #endregion

        #region Validations
        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            //disabling drag option
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        void Spinner_Loaded(object sender, RoutedEventArgs e)
        {
            double result;
            if (double.TryParse(spinnerText.Text, out result) && (result < Minimum))
                spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture);

            // oldValue gets the parsed text, or 0 when it does not parse, as TryParse leaves
            // result at 0 on failure.
            oldValue = result;
        }

        bool _IsInteger = false;
        public bool IsInteger
        {
            get { return _IsInteger; }
            set { _IsInteger = value; }
        }
        #endregion

        #region Properties

        public int Precision
        {
            get { return _precision; }
            set
            {
                // Rebuilds the format from scratch: Precision 2 yields "0.00", and 0 or below
                // yields "0". It is also the digit count for Math.Round in Increment and
                // Decrement, which accepts only 0 to 15.
                _precision = value;
                _valueFormatter = "0";

                if (value > 0)
                {
                    _valueFormatter += ".";
                    for (int i = 1; i <= value; i++)
                        _valueFormatter += "0";
                }
            }
        }

        public double TextWidth
        {
            get { return (double)GetValue(TextWidthProperty); }
            set { SetValue(TextWidthProperty, value); }
        }
        public static readonly DependencyProperty TextWidthProperty =
            DependencyProperty.Register("TextWidth", typeof(double),
              typeof(Spinner), new PropertyMetadata((double)30));

        public int SpinnerMaxLength
        {
            get { return (int)GetValue(SpinnerMaxLengthProperty); }
            set { SetValue(SpinnerMaxLengthProperty, value); }
        }
        public static readonly DependencyProperty SpinnerMaxLengthProperty =
            DependencyProperty.Register("SpinnerMaxLength", typeof(int),
              typeof(Spinner), new PropertyMetadata(10));

        public double Steps
        {
            get { return (double)GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }
        public static readonly DependencyProperty StepsProperty =
            DependencyProperty.Register("Steps", typeof(double),
              typeof(Spinner), new PropertyMetadata((double)1));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        /// <summary>
        /// Maximum and Minimum both default to 0, so until Maximum is set Increment never steps,
        /// since 0 is not below 0.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double),
              typeof(Spinner), new PropertyMetadata((double)0));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double),
              typeof(Spinner), new PropertyMetadata((double)0));

        #region SpinnerValue
        public string SpinnerValue
        {
            get { return (string)GetValue(SpinnerValueProperty); }
            set { SetValue(SpinnerValueProperty, value); }
        }
        public static readonly DependencyProperty SpinnerValueProperty =
            DependencyProperty.Register("SpinnerValue", typeof(string), typeof(Spinner),
                new PropertyMetadata("0", new PropertyChangedCallback(SpinnerValueChangedCallback)));

        /// <summary>
        /// WPF calls this only when the stored string actually changes, so assigning an equal
        /// string leaves oldValue and the text untouched.
        /// </summary>
        private static void SpinnerValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as Spinner;
            if (uc == null)
                return;
            uc.OnSpinnerValueChange(e.NewValue);
        }

        private void OnSpinnerValueChange(object newValue)
        {
            oldValue = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
            // oldValue is updated along with the text, so a RaiseValueChanged that follows sees
            // this value as already committed and raises nothing.
            spinnerText.Text = SpinnerValue;
        }
        #endregion

 #endregion

        #region Events
        private void OnValueIncrease(object sender, RoutedEventArgs e)
        {
                Increment();
        }

        private void OnValueDecrease(object sender, RoutedEventArgs e)
        {
                Decrement();
        }

        private void RaiseValueChanged()
        {
            if (!string.IsNullOrEmpty(spinnerText.Text))
            {
                try
                {
                    double spinnertextValue = Convert.ToDouble(spinnerText.Text, CultureInfo.CurrentCulture);
                    if (oldValue != spinnertextValue)
                    {
                        // Assigning SpinnerValue runs its callback, which updates oldValue. The
                        // value is written in the culture's default format, not the Precision
                        // format, so text "7.50" comes back as "7.5".
                        SpinnerValue = spinnertextValue.ToString(CultureInfo.CurrentCulture); //SpinnerValue will be set to UI
                        spinnerText.Text = SpinnerValue.ToString(CultureInfo.CurrentCulture);
                        if (_valueChanged != null)
                        {
                            _valueChanged(this, new EventArgs());
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        private void OnKeyUpDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    Increment();
                    break;
                case Key.Down:
                    Decrement();
                    break;
                // Return clamps the text into range before committing it, while Up and Down commit
                // through Increment and Decrement.
                case Key.Return:
                    Validate();
                    RaiseValueChanged();
                    break;
                case Key.Right:
                    break;
            }
        }

        private void Validate()
        {
            double result = 0.0;

            // Empty or unparsable text leaves result at 0, so it is judged as 0: for Minimum 5 and
            // Maximum 10, "abc" becomes "5", "12" becomes "10", and "7" is left as typed.
            if (string.IsNullOrEmpty(spinnerText.Text) || !double.TryParse(spinnerText.Text, out result) || (result < Minimum) || (result > Maximum))
            {
                // The else branch is reached only for empty or unparsable text when Minimum is
                // below 0 and Maximum is at least 0, and writes "0"; all three branches use the
                // default format, not Precision.
                if (result <= Minimum)
                {
                    spinnerText.Text = Minimum.ToString(CultureInfo.CurrentCulture);
                }
                else if (result > Maximum)
                {
                    spinnerText.Text = Maximum.ToString(CultureInfo.CurrentCulture);
                }
                else
                    spinnerText.Text = result.ToString(CultureInfo.CurrentCulture);
            }
        }

        private void OnMouseWheelUpDown(object sender, MouseWheelEventArgs e)
        {
            // Senders other than a text box return here without the event being marked handled;
            // for a text box, Handled is set even when Delta is 0.
            if (sender is TextBox == false)
                return;

            if (e.Delta > 0)
            {
                //Increment
                Increment();
            }
            else if (e.Delta < 0)
            {
                //Decrement
                Decrement();
            }
            else
            {
                //Untouched
            }

            e.Handled = true;
        }

        private void Increment()
        {
            double result = 0;

            // Both sides are rounded to Precision so floating-point drift from repeated steps does
            // not block the last step. The step is added to the raw value and capped at Maximum.
            // For example, Maximum 10 and Steps 3 goes 9 to 10.
            if (double.TryParse(spinnerText.Text, out result) && Math.Round(result, Precision) < Math.Round(Maximum, Precision))
            {
                result = Math.Min(result + Steps, Maximum);
                // The text is formatted to Precision before RaiseValueChanged parses it, so the
                // rounded figure is what gets committed: with Precision 0, 2.4 plus 1 is shown and
                // committed as 3.
                spinnerText.Text = result.ToString(_valueFormatter, CultureInfo.CurrentCulture);
                RaiseValueChanged();
            }
        }

        private void Decrement()
        {
            double result = 0;

            // This mirrors Increment. The result is floored at Minimum.
            if (double.TryParse(spinnerText.Text, out result) && Math.Round(result, Precision) > Math.Round(Minimum, Precision))
            {
                result = Math.Max(result - Steps, Minimum);
                spinnerText.Text = result.ToString(_valueFormatter, CultureInfo.CurrentCulture);
                RaiseValueChanged();
            }
        }
        #endregion

        #region Slider events
        private void spinnerText_LostFocus(object sender, RoutedEventArgs e)
        {
            Validate();
            RaiseValueChanged();
        }

        private void spinnerText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsInteger)
            {
                // Each typed composition must be exactly one allowed character; setting Handled
                // stops it from reaching the text box. Neither pattern accepts a minus sign.
                if (!Regex.IsMatch(e.Text, "^[0-9]$"))//onlyNumbers
                    e.Handled = true;
            }
            else
            {
                if (!Regex.IsMatch(e.Text, "^[ .0-9]$"))//onlyNumbersAndDecimal
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        private void RepeatButton_KeyUp(object sender, KeyEventArgs e)
        {
            // Return here commits the current text without running Validate first.
            if (e.Key == Key.Return)
                RaiseValueChanged();
        }

        private void _this_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed in the tunnelling preview stage, before the text box or buttons
            // inside the control see it.
            if (e.Key == Key.Space)
                e.Handled = true;
        }
    }
}
