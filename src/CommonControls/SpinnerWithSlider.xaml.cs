using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using DorveTra.Common;

namespace DorveTra.CommonControls
{
    /// <summary>
    /// Interaction logic for SpinnerWithSlider.xaml
    /// </summary>
    public partial class SpinnerWithSlider : UserControl
    {
        #region Events
        public delegate void ValueChangedHandler(object sender, EventArgs e);
        public event ValueChangedHandler OnValueChanged;
        #endregion

        #region Fields
        #region SpinnerProperites


        private double oldValue = 0.0;
        private string _valueFormatter = "0";
        //Precision indicates number of decimal digits needed
        private int _precision = 0;
        /// <summary>
        /// When false, slider_ValueChanged marks every slider change as handled and raises nothing
        /// for it.
        /// </summary>
        private bool bRaiseEventOnChange = true;

        /// <summary>
        /// To enable or disable event when textbox text change
        /// Default state set to true for backward compatibility as in other usecase we need textbox change event to be raised
        /// </summary>
        public bool BRaiseEventOnChange
        {
            get { return bRaiseEventOnChange; }
            set { bRaiseEventOnChange = value; }
        }
        #endregion

        /// <summary>
        /// Set on Backspace or Delete and reset by the next TextChanged, so the lone "0" check
        /// applies only to the edit made by that key.
        /// </summary>
        private bool bIsDelOrBSPressedOverTB = false;
        #endregion

        #region Constructor
        public SpinnerWithSlider()
        {
            InitializeComponent();
            Steps = 1;
            Precision = 0;
            // Minimum is still its default of 0 here. SpinnerWithSlider_Loaded applies a host-set
            // Minimum.
            spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture);

            this.Loaded += new RoutedEventHandler(SpinnerWithSlider_Loaded);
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

        void SpinnerWithSlider_Loaded(object sender, RoutedEventArgs e)
        {
            double result;
            if (double.TryParse(spinnerText.Text, out result) && (result < Minimum))
                spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture);

            // As in Spinner, this runs even if the parse failed, which leaves oldValue at 0.
            oldValue = result;
        }

        private bool _IsHiphenEnabled = false;
        public bool IsHiphenEnabled
        {
            get { return _IsHiphenEnabled; }
            set { _IsHiphenEnabled = value; }
        }

        private bool _IsDecimal = false;
        public bool IsDecimal
        {
            get { return _IsDecimal; }
            set { _IsDecimal = value; }
        }
        #endregion

        #region Properties

        public int Precision
        {
            get { return _precision; }
            set
            {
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

        #region UnitName
        /// <summary>
        /// Gets or sets Unit in which the values are specified
        /// </summary>
        public string UnitName
        {
            get { return (string)GetValue(UnitNameProperty); }
            set { SetValue(UnitNameProperty, value); }
        }
        public static readonly DependencyProperty UnitNameProperty =
            DependencyProperty.Register("UnitName", typeof(string),
              typeof(SpinnerWithSlider), new PropertyMetadata(""));
        #endregion

        #region MaxTextLength
        /// <summary>
        /// Gets or sets Maximum Length of Text in Text Box
        /// </summary>
        public int MaxTextLength
        {
            get { return (int)GetValue(MaxTextLengthProperty); }
            set { SetValue(MaxTextLengthProperty, value); }
        }
        public static readonly DependencyProperty MaxTextLengthProperty =
            DependencyProperty.Register("MaxTextLength", typeof(int),
              typeof(SpinnerWithSlider), new PropertyMetadata(4));
        #endregion

        #region SliderWidth
        /// <summary>
        /// Slider Width
        /// </summary>
        public double SliderWidth
        {
            get { return (double)GetValue(SliderWidthProperty); }
            set { SetValue(SliderWidthProperty, value); }
        }
        public static readonly DependencyProperty SliderWidthProperty =
            DependencyProperty.Register("SliderWidth", typeof(double),
              typeof(SpinnerWithSlider), new PropertyMetadata((double)100));
        #endregion

        #region TextWidth
        /// <summary>
        /// Textbox width
        /// </summary>
        public double TextWidth
        {
            get { return (double)GetValue(TextWidthProperty); }
            set { SetValue(TextWidthProperty, value); }
        }
        public static readonly DependencyProperty TextWidthProperty =
            DependencyProperty.Register("TextWidth", typeof(double),
              typeof(SpinnerWithSlider), new PropertyMetadata((double)30));
        #endregion

        #region Steps
        /// <summary>
        /// Gets or sets Step Value in which the values are specified
        /// </summary>
        public double Steps
        {
            get { return (double)GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }
        public static readonly DependencyProperty StepsProperty =
            DependencyProperty.Register("Steps", typeof(double),
              typeof(SpinnerWithSlider), new PropertyMetadata((double)1));
        #endregion

        #region Maximum
        /// <summary>
        /// Maximum value
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double),
              typeof(SpinnerWithSlider), new PropertyMetadata((double)0));
        #endregion

        #region Minimum
        /// <summary>
        /// Minimum Value
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double),
              typeof(SpinnerWithSlider), new PropertyMetadata((double)0));
        #endregion

        #region ControlValue
        /// <summary>
        /// Get or sets the value of the controller
        /// </summary>
        public double ControlValue
        {
            get { return (double)GetValue(ControlValueProperty); }
            set
            {
                // Setting the property through this accessor also pushes the TextBox text into
                // slider.Value. Bindings and SetValue calls bypass this setter and only run the
                // callback. Without a binding on Text, exp would be null here.
                SetValue(ControlValueProperty, value);
                BindingExpression exp = spinnerText.GetBindingExpression(TextBox.TextProperty);
                exp.UpdateSource();
            }
        }
        public static readonly DependencyProperty ControlValueProperty =
            DependencyProperty.Register("ControlValue", typeof(double), typeof(SpinnerWithSlider),
                new PropertyMetadata((double)0, new PropertyChangedCallback(ControlValueChangedCallback)));



        private static void ControlValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as SpinnerWithSlider;
            if (uc == null)
                return;
            uc.OnControlValueChange(e.NewValue);
        }

        private void OnControlValueChange(object newValue)
        {
            oldValue = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
            // Text is formatted with Precision digits. The callback also moves the slider, so the
            // two controls stay in step with ControlValue.
            spinnerText.Text = ControlValue.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            slider.Value = ControlValue;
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
                    // Unlike Spinner, there is no comparison with oldValue. Every commit with
                    // parseable text raises OnValueChanged, even if the value is unchanged.
                    ControlValue = spinnertextValue;//controlvalue will be set to UI
                    if (OnValueChanged != null)
                    {
                        OnValueChanged(this, new EventArgs());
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
                //first we make sure value is within range and no alphabet is present
                //then we set control value
                //then we raise an event
                case Key.Return:
                    Validate();
                    // The binding uses UpdateSourceTrigger=Explicit. Without this push, typed text
                    // would never reach slider.Value.
                    BindingExpression exp = spinnerText.GetBindingExpression(TextBox.TextProperty);
                    exp.UpdateSource();
                    RaiseValueChanged();
                    break;
                case Key.Space:
                    //To avoid space from triggering Increment event on slider
                    e.Handled = true;
                    break;
                case Key.Back:
                case Key.Delete:
                    bIsDelOrBSPressedOverTB = true;
                    break;
                default:
                    break;
            }

        }

        private void OnMouseWheelUpDown(object sender, MouseWheelEventArgs e)
        {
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

            // The wheel always steps the text. The event is raised only when the wheel targets the
            // focused TextBox, or a Slider under the mouse or focused, and such a wheel turn never
            // causes a focus loss.
            bool bRaiseEvent = false;
            //For spinner
            if (sender is TextBox && (sender as TextBox).IsFocused)
            {
                bRaiseEvent = true;
            }
            //For slider
            else if (sender is Slider && ((sender as Slider).IsMouseOver || (sender as Slider).IsFocused))
            {
                bRaiseEvent = true;
            }
            else
            {
                //Do nothing
            }

            if (bRaiseEvent)
            {
                //To raise the event when mouse wheeler is used
                //While moving the scroll mouse wheel lost focus is not raised therefore setting up the control value
                RaiseValueChanged();
            }

            e.Handled = true;
        }

        private void Increment()
        {
            double spinnerValue = 0;

            // Unparsable or empty text is reset to Minimum instead of being stepped. Nothing is
            // committed here; the caller or a later focus loss commits it.
            if (!double.TryParse(spinnerText.Text, out spinnerValue))
            {
                //If cannot convert into a double just set it to the minimum value.
                spinnerValue = Minimum;
                spinnerText.Text = spinnerValue.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            }
            else if (Math.Round(spinnerValue, Precision) < Math.Round(Maximum, Precision))
            {
                // The step is capped at Maximum.
                spinnerValue = Math.Min(spinnerValue + Steps, Maximum);
                spinnerText.Text = spinnerValue.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            }
            else
            {
                //Do not change value
            }
        }

        private void Decrement()
        {
            double spinnerValue = 0;

            if (!double.TryParse(spinnerText.Text, out spinnerValue))
            {
                //If cannot convert into a double just set it to the minimum value.
                spinnerValue = Minimum;
                spinnerText.Text = spinnerValue.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            }
            else if (Math.Round(spinnerValue, Precision) > Math.Round(Minimum, Precision))
            {
                spinnerValue = Math.Max(spinnerValue - Steps, Minimum);
                spinnerText.Text = spinnerValue.ToString(_valueFormatter, CultureInfo.CurrentCulture);
            }
            else
            {
                //Do not change value
            }
        }
        #endregion

        #region Slider events
        private void Slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            RaiseValueChanged();
        }

        private void Validate()
        {
            double result = 0.0;

            // The clamping matches Spinner.Validate. Empty text becomes Minimum whenever Minimum
            // is 0 or more.
            if (string.IsNullOrEmpty(spinnerText.Text) || !double.TryParse(spinnerText.Text, out result) || (result < Minimum) || (result > Maximum))
            {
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

        private void sliderFocusLost(object sender, RoutedEventArgs e)
        {
            RaiseValueChanged();
        }

        private void slider_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {

                case Key.Right:
                    Increment();
                    break;
                case Key.Left:
                    Decrement();
                    break;
                case Key.Return:
                    RaiseValueChanged();
                    break;

            }
            e.Handled = true;
        }

        private void spinnerText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsHiphenEnabled)
            {
                if (spinnerText.Text.Contains("-") || e.Text.Contains("-"))
                {
                    // When a hyphen is involved, the length after the input replaces the selection
                    // is capped at 4 characters. Without a hyphen the cap is 3. For example, "-12"
                    // plus a digit is refused, since 3 − 0 is not 4. This check tests the length
                    // before insertion against the limit, not after.
                    if (spinnerText.Text.Length - spinnerText.SelectedText.Length == 4)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    if (spinnerText.Text.Length - spinnerText.SelectedText.Length == 3)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // The pattern accepts a hyphen at the start of each input chunk, so it alone does
                // not stop a second "-" being typed.
                if (!Regex.IsMatch(e.Text, "^[-]?[0-9]*$"))//onlyNumbers
                    e.Handled = true;
            }
            else if (IsDecimal)
            {
                if (!Regex.IsMatch(e.Text, "^[ .0-9]$"))//onlyNumbersAndDecimal
                {
                    e.Handled = true;
                }
            }
            else
            {
                if (!Regex.IsMatch(e.Text, "^[0-9]$"))//onlyNumbers
                    e.Handled = true;
            }

        }


        #endregion

        private void RepeatButton_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                RaiseValueChanged();
        }

        /// <summary>
        /// Raises the value changed event with the slider's new and old value
        /// when raising on change is enabled; otherwise the change is only marked as handled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (BRaiseEventOnChange)
            {
                if (e.NewValue != e.OldValue && OnValueChanged != null)
                {
                    // The arguments carry both slider values. Handlers for OnValueChanged may
                    // receive plain EventArgs or SliderValueChangedEventArgs depending on the
                    // source.
                    OnValueChanged(this, new SliderValueChangedEventArgs(true, e.NewValue, e.OldValue));
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private void spinnerText_TextChanged(object sender, TextChangedEventArgs e)
        {
            /*
             * Scenario is that if someone update text as delete the number
             * and immdiately before pressing enter just before thought process
             * to put a new number, by that time we have got a single zero as result
             * of this and do not want that zero to be there so have put this mechanism
             * in place but allow number in textbox when backspace or delete is pressed*/
            if (bIsDelOrBSPressedOverTB)
            {
                // This clears only a lone "0" left by Backspace or Delete, so the user can type a
                // new number straight away. A "0" typed by hand is kept.
                if (sender is TextBox && (sender as TextBox).Text.Length == 1 && (sender as TextBox).Text == "0")
                {
                    (sender as TextBox).Clear();//clear 0
                }
                bIsDelOrBSPressedOverTB = false;
            }



        }

        private void spinnerText_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This is the same order as Enter: clamp, push to the slider, then commit. It runs
            // before focus actually leaves the box.
            Validate();
            BindingExpression exp = spinnerText.GetBindingExpression(TextBox.TextProperty);
            exp.UpdateSource();
            RaiseValueChanged();
        }
    }

    /// <summary>
    /// Used for Slider value changed, to send in new value and old value
    /// </summary>
    public class SliderValueChangedEventArgs : EventArgs
    {
        private bool _valuechange;
        private double _newValue;
        private double _oldValue;

        /// <summary>
        /// Single constructoe
        /// </summary>
        /// <param name="valuechange">If value is raised from value changed event</param>
        /// <param name="newValue">New Value of Slider</param>
        /// <param name="oldValue">Old value of slider</param>
        public SliderValueChangedEventArgs(bool valuechange, double newValue, double oldValue)
        {
            Valuechange = valuechange;
            NewValue = newValue;
            OldValue = oldValue;
        }

        /// <summary>
        /// If Value is raised due to the value change
        /// </summary>
        public bool Valuechange
        {
            get { return _valuechange; }
            set { _valuechange = value; }
        }

        /// <summary>
        /// New Value of Slider
        /// </summary>
        public double NewValue
        {
            get
            {
                return _newValue;
            }
            private set
            {
                _newValue = value;
            }
        }

        /// <summary>
        /// Old value of Slider
        /// </summary>
        public double OldValue
        {
            get
            {
                return _oldValue;
            }
            private set
            {
                _oldValue = value;
            }
        }
    }
}
