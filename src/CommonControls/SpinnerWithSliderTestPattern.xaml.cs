/*
 * Implements a numeric spinner whose text box, up/down buttons, arrow keys, mouse wheel and slider
 * all edit one value between Minimum and Maximum. Each input path first moves the text by Steps,
 * then Validate clamps it into range, then RaiseValueChanged parses the text and, when it differs
 * from oldValue, writes ControlValue and fires OnValueChanged. Writing ControlValue, from here or
 * from outside, runs the property callback, which refreshes oldValue, the text and the slider. The
 * text is the working copy of the value, and oldValue is the last value pushed into ControlValue.
 */
using DorveTra.Common;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorveTra.CommonControls
{
    /// <summary>
    /// Interaction logic for SpinnerWithSliderTestPattern.xaml
    /// </summary>
    public partial class SpinnerWithSliderTestPattern : UserControl
    {
        /// <summary>
        /// Signature of the OnValueChanged event, which carries only the sender and an empty
        /// EventArgs.
        /// </summary>
        public delegate void ValueChangedHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised only from RaiseValueChanged, after ControlValue already holds the new number, so
        /// handlers can read it from the sender.
        /// </summary>
        public event ValueChangedHandler OnValueChanged;

        public string UnitName
        {
            get { return (string)GetValue(UnitNameProperty); }
            set { SetValue(UnitNameProperty, value); }
        }

        public int MaxTextLength
        {
            get { return (int)GetValue(MaxTextLengthProperty); }
            set { SetValue(MaxTextLengthProperty, value); }
        }

        public double SliderWidth
        {
            get { return (double)GetValue(SliderWidthProperty); }
            set { SetValue(SliderWidthProperty, value); }
        }

        public Double TextWidth
        {
            get { return (double)GetValue(TextWidthProperty); }
            set { SetValue(TextWidthProperty, value); }
        }

        /// <summary>
        /// Amount added or subtracted per increment or decrement; the constructor also sets it to
        /// 1.0.
        /// </summary>
        public double Steps
        {
            get { return (double)GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }

        /// <summary>
        /// Maximum and Minimum both default to 0.0, so until they are set Increment finds no room
        /// above the value and does nothing.
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Bindable value of the control; every change runs ControlValueChangedCallback, which
        /// syncs the text box and slider to it.
        /// </summary>
        public double ControlValue
        {
            get { return (double)GetValue(ControlValueProperty); }
            set { SetValue(ControlValueProperty, value); }
        }

        public static readonly DependencyProperty UnitNameProperty = DependencyProperty.Register(
          "UnitName", typeof(string), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(""));

        public static readonly DependencyProperty MaxTextLengthProperty = DependencyProperty.Register(
          "MaxTextLength", typeof(int), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(4));

        public static readonly DependencyProperty SliderWidthProperty = DependencyProperty.Register(
          "SliderWidth", typeof(double), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(100.0));

        public static readonly DependencyProperty TextWidthProperty = DependencyProperty.Register(
          "TextWidth", typeof(double), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(30.0));

        public static readonly DependencyProperty StepsProperty = DependencyProperty.Register(
          "Steps", typeof(double), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(1.0));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
          "Maximum", typeof(double), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
          "Minimum", typeof(double), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ControlValueProperty = DependencyProperty.Register(
          "ControlValue", typeof(double), typeof(SpinnerWithSliderTestPattern), new PropertyMetadata(0.0, ControlValueChangedCallback));

        /// <summary>
        /// Last value pushed into or received from ControlValue; RaiseValueChanged compares the
        /// parsed text with it to suppress events when nothing changed.
        /// </summary>
        private double oldValue = 0.0;
        private int _precision;
        /// <summary>
        /// Number of decimal places, used both for rounding in the range checks of Increment and
        /// Decrement and for rebuilding the display pattern.
        /// </summary>
        public int Precision
        {
            get { return _precision; }
            // Rebuilds _valueFormatter as "0" followed by a point and one zero per decimal place,
            // so 2 gives "0.00" and 0 or a negative value gives "0".
            set
            {
                _precision = value;
                _valueFormatter = "0";
                if (value > 0)
                {
                    _valueFormatter += ".";
                    for (int i = 1; i <= value; i++)
                    {
                        _valueFormatter += "0";
                    }
                }
            }
        }

        /// <summary>
        /// Custom numeric format pattern applied when the value is written back to the text box; it
        /// stays in step with Precision through the setter.
        /// </summary>
        private string _valueFormatter = "0";

        /// <summary>
        /// WPF calls this only when the effective value of ControlValue changes, so setting the
        /// same number again does not resync the text or slider.
        /// </summary>
        private static void ControlValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SpinnerWithSliderTestPattern ctrl = d as SpinnerWithSliderTestPattern;
            if (ctrl == null) return;

            ctrl.OnControlValueChange(e.NewValue);
        }

        public SpinnerWithSliderTestPattern()
        {
            InitializeComponent();
            Steps = 1.0;
            // Assigning Precision here builds _valueFormatter before it is first used to show
            // Minimum in the text box.
            Precision = 0;
            spinnerText.Text = Minimum.ToString(_valueFormatter,
                                                CultureInfo.CurrentCulture);
            Loaded += SpinnerWithSlider_Loaded;
            // Hooks the copying pipeline of the text box so drag-and-drop copies can be cancelled
            // while keyboard and menu copies still go through.
            DataObject.AddCopyingHandler(spinnerText, NoDragCopy);
        }

        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Checking TextBox text updated and validate if updated Value is less than minimum.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinnerWithSlider_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the text does not parse, TryParse leaves 0 here, so oldValue becomes 0; a value
            // below Minimum is replaced in the text, yet oldValue keeps the parsed lower number.
            double oldCheckValue = 0;
            bool result = double.TryParse(spinnerText.Text, out oldCheckValue);
            if (result && oldCheckValue < Minimum)
                spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            oldValue = oldCheckValue;
        }

        bool isHiphenEnabled = false;
        public bool IsHiphenEnabled 
        { 
            get => isHiphenEnabled;
            set => isHiphenEnabled = value; 
        }

        /// <summary>
        /// Converts the new value for oldValue first, so a RaiseValueChanged that follows sees no
        /// difference and does not raise the event again.
        /// </summary>
        private void OnControlValueChange(object newValue)
        {
            oldValue = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
            spinnerText.Text = ControlValue.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            slider.Value = ControlValue;
        }

        /// <summary>
        /// Increase TextBox Value by Step and Raise Value change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnValueIncrease(object sender, System.Windows.RoutedEventArgs e)
        {
            Increment();
            Validate();
            RaiseValueChanged();
        }

        /// <summary>
        /// Decrease TextBox Value by Step and Raise Value change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnValueDecrease(object sender, System.Windows.RoutedEventArgs e)
        {
            Decrement();
            Validate();
            RaiseValueChanged();
        }

        /// <summary>
        /// Raise Value changed Event according to TextBox Value
        /// </summary>
        private void RaiseValueChanged()
        {
            if (!string.IsNullOrEmpty(spinnerText.Text))
            {
                try
                {
                    double currentValue = Convert.ToDouble(spinnerText.Text, CultureInfo.CurrentCulture);
                    if (oldValue != currentValue)
                    {
                        // ControlValue is set before the event fires; its callback updates
                        // oldValue, the text and the slider.
                        this.ControlValue = currentValue;
                        if (this.OnValueChanged != null)
                        {
                            OnValueChanged(this, new EventArgs());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// On Up or Down arrow key increase or decrease TextBox Value, on Enter validate it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyUpDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    Increment();
                    Validate();
                    RaiseValueChanged();
                    break;
                case Key.Down:
                    Decrement();
                    Validate();
                    RaiseValueChanged();
                    break;
                case Key.Enter:
                    Validate();
                    RaiseValueChanged();
                    break;
                // Left and Right arrows are matched but do nothing, leaving the caret movement in
                // the text box to the TextBox itself.
                case Key.Right:
                    {
                        break;
                    }
                case Key.Left:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Mouse wheel Up/Down Increase/ Decrease TextBox value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseWheelUpDown(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Only wheel events from the text box change the value.
            if (!(sender is TextBox)) return;

            if (e.Delta > 0)
            {
                Increment();
                Validate();
                RaiseValueChanged();
            }
            else if (e.Delta < 0)
            {
                Decrement();
                Validate();
                RaiseValueChanged();
            }
            // Marked handled in every case, including a zero delta, so the wheel does not also
            // scroll an enclosing container.
            e.Handled = true;
        }

        /// <summary>
        /// Increment TextBox Value
        /// </summary>
        private void Increment()
        {
            double value = 0;
            // Both sides are rounded to Precision so a value that equals Maximum only after
            // rounding counts as reached. The step may overshoot: with Maximum 10, Steps 3 and
            // text 9, the text becomes 12 and the Validate call that follows writes 10.
            if (double.TryParse(spinnerText.Text, out value) && Math.Round(value, Precision) < Math.Round(Maximum, Precision))
            {
                value += Steps;
                spinnerText.Text = value.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Decrement TextBox Value
        /// </summary>
        private void Decrement()
        {
            double value = 0;
            // Mirror of Increment: steps down only while the rounded value is above the rounded
            // Minimum, and the Validate call that follows clamps any undershoot, for example 1
            // minus 3 with Minimum 0 becomes 0.
            if (double.TryParse(spinnerText.Text, out value) && Math.Round(value, Precision) > Math.Round(Minimum, Precision))
            {
                value -= Steps;
                spinnerText.Text = value.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            }
        }


        /// <summary>
        /// If slider value changed Raise value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Reads the value from the text box, not from the slider, so the event carries
            // whatever the text holds at mouse release.
            RaiseValueChanged();
        }

        /// <summary>
        /// Spinner text is lost focus then raise Value if changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spinnerText_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Validate();
            RaiseValueChanged();
        }

        /// <summary>
        /// Validate the TextBox Value contains valid value.
        /// </summary>
        private void Validate()
        {
            // A text that is empty or does not parse leaves value at 0, so it is replaced by
            // Minimum when Minimum is at least 0. With Minimum -5 and Maximum 10 it falls between
            // the bounds and the text is left unchanged.
            double value = 0;
            if (!string.IsNullOrEmpty(spinnerText.Text) &&
                double.TryParse(spinnerText.Text, out value) && value >= Minimum && value <= Maximum)
            {
                return;
            }

            if (value <= Minimum)
            {
                // Written with only the culture, without _valueFormatter, so the clamped text
                // follows the default number format rather than the Precision pattern.
                spinnerText.Text = Minimum.ToString(CultureInfo.CurrentCulture);
            }

            if (value > Maximum)
            {
                spinnerText.Text = Maximum.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// If Slider lost focus then Raise value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderFocusLost(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseValueChanged();
        }

        /// <summary>
        /// Check if Leftkey or right key pressed then Value Decrement or increment
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_KeyUp(object sender, KeyEventArgs e)
        {
            // Arrow keys on the slider go through the same step, clamp and raise sequence as the
            // text box and buttons.
            switch (e.Key)
            {
                case Key.Right:
                case Key.Up:
                    {
                        Increment();
                        Validate();
                        RaiseValueChanged();
                        break;
                    }
                case Key.Left:
                case Key.Down:
                    {
                        Decrement();
                        Validate();
                        RaiseValueChanged();
                        break;
                    }
                case Key.Enter:
                    {
                        RaiseValueChanged();
                        break;
                    }
            }
            // Marked handled for every key, including ones not listed in the switch.
            e.Handled = true;
        }

        /// <summary>
        /// Input only int value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spinnerText_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Checks only the newly typed characters, not the resulting text. With hyphens
            // enabled, an optional leading "-" followed by digits passes; otherwise exactly one
            // digit. Decimal separators are rejected in both modes, so fractional values come only
            // from stepping.
            if (IsHiphenEnabled)
            {
                if (!Regex.IsMatch(e.Text, @"^[-]?[0-9]*$"))
                    e.Handled = true;
            }
            else if (!Regex.IsMatch(e.Text, @"^[0-9]$"))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// On Enter key raise value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RepeatButton_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Lets a focused repeat button commit the current text with Enter, without stepping.
            if (e.Key == Key.Enter)
                RaiseValueChanged();
        }
    }
}
