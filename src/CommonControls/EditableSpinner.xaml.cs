/*
 * Numeric spinner built around the spinnerText box: the buttons, arrow keys and mouse wheel step
 * the value by Steps within Minimum..Maximum, and typed input is filtered to digits, dots and
 * spaces. Every text change is copied into SpinnerValue, whose change callback rewrites in-range
 * values at Precision decimals and puts the caret back. Stepping, Enter and losing focus commit
 * through RaiseValueChanged, which syncs SpinnerValue with the text and raises ValueChanged.
 * Invalid text on commit falls back to Minimum.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DorveTra.CommonControls
{
	/// <summary>
	/// Event data for ValueChanged; the spinner passes null as OldValue.
	/// </summary>
	public class ValueChangedEventArgs : EventArgs
	{
		public ValueChangedEventArgs(object newValue, object oldValue)
		{
			NewValue = newValue;
			OldValue = oldValue;
		}

		public object NewValue { get; private set; }
		public object OldValue { get; private set; }
	}
	/// <summary>
	/// Interaction logic for EditableSpinner.xaml
	/// </summary>
	public partial class EditableSpinner : UserControl
	{
		public static readonly DependencyProperty TextWidthProperty =
			DependencyProperty.Register("TextWidth", typeof(double), typeof(EditableSpinner),
			new PropertyMetadata(30.0));

		public static readonly DependencyProperty SpinnerMaxLengthProperty =
			DependencyProperty.Register("SpinnerMaxLength", typeof(int), typeof(EditableSpinner),
			new PropertyMetadata(10));

		public static readonly DependencyProperty StepsProperty =
			DependencyProperty.Register("Steps", typeof(double), typeof(EditableSpinner),
			new PropertyMetadata(1.0));

		/// <summary>
		/// Minimum and Maximum both default to 0, so until they are set only 0 passes the range
		/// checks and the arrows never move the value.
		/// </summary>
		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(double), typeof(EditableSpinner),
			new PropertyMetadata(0.0));

		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(double), typeof(EditableSpinner),
			new PropertyMetadata(0.0));

		public static readonly DependencyProperty SpinnerValueProperty =
			DependencyProperty.Register("SpinnerValue", typeof(string), typeof(EditableSpinner),
			new PropertyMetadata("0", SpinnerValueChangedCallback));

		public delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);
		public event ValueChangedHandler ValueChanged;

		private int _precision;
		/// <summary>
		/// Setting Precision also rebuilds _valueFormatter: 0 gives "0" and 2 gives "0.00", so
		/// formatted values show exactly that many decimals.
		/// </summary>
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
					{
						_valueFormatter += "0";
					}
				}
			}
		}
		private string _valueFormatter = "0";

		public double TextWidth
		{
			get { return (double)GetValue(TextWidthProperty); }
			set { SetValue(TextWidthProperty, value); }
		}

		public int SpinnerMaxLength
		{
			get { return (int)GetValue(SpinnerMaxLengthProperty); }
			set { SetValue(SpinnerMaxLengthProperty, value); }

		}
		public double Steps
		{
			get { return (double)GetValue(StepsProperty); }
			set { SetValue(StepsProperty, value); }
		}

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

		public string SpinnerValue
		{
			get { return (string)GetValue(SpinnerValueProperty); }
			set
			{
				SetValue(SpinnerValueProperty, value);
			}
		}

		public EditableSpinner()
		{
			InitializeComponent();
			Precision = 0;
			// Minimum is still its default here because XAML-set properties are applied after the
			// constructor; Spinner_Loaded corrects the text later.
			spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture); 
			Loaded += Spinner_Loaded;
			// Disable the dragging because of any reason. 
			DataObject.AddCopyingHandler(spinnerText, NoDragCopy);
		}

		/// <summary>
		/// Only drag-and-drop copies are cancelled; clipboard copy still works.
		/// </summary>
		private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
		{
			if (e.IsDragDrop)
			{
				e.CancelCommand();
			}
		}

		private void Spinner_Loaded(object sender, RoutedEventArgs e)
		{
			double value;
			// Once loaded, text below Minimum is raised to Minimum; text above Maximum or
			// unparsable text is left as it is.
			if (double.TryParse(spinnerText.Text, out value) && value < Minimum)
			{
				spinnerText.Text = Minimum.ToString(_valueFormatter, CultureInfo.CurrentCulture);
			}	
		}

		static void SpinnerValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			EditableSpinner spinner = d as EditableSpinner;
			if (spinner == null) return;

			spinner.OnSpinnerValueChange(e.OldValue, e.NewValue);
		}

		private void OnSpinnerValueChange(object oldValue, object newValue)
		{
			if (oldValue == null) return;
			// Empty or whitespace input is treated as the old value, which is then written back to
			// the box if it is in range.
			if (newValue == null || newValue.ToString().Trim() == string.Empty)
				newValue = oldValue;											//Restore the old value
			
			double val;
			int caretIdx = spinnerText.CaretIndex;

			// Only parsable values within Minimum..Maximum are rewritten, and out-of-range text
			// stays as typed until LostFocus or Enter replaces it. For example, with Precision 1
			// the text "2.46" rounds to 2.5 and shows "2.5".
			if (double.TryParse(newValue.ToString(), out val) &&
				(val >= Minimum && val <= Maximum))
			{
				val = Math.Round(val, Precision);
				spinnerText.Text = val.ToString(_valueFormatter, CultureInfo.CurrentCulture);
				// Setting Text moves the caret, so it is put back where it was.
				spinnerText.CaretIndex = caretIdx;
			}
		}

		private void OnTextChange(object sender, TextChangedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb == null) return;

			// Every keystroke goes into SpinnerValue, which triggers SpinnerValueChangedCallback
			// and may reformat the text.
			SpinnerValue = tb.Text;
		}

		private void OnValueIncrease(object sender, RoutedEventArgs e)
		{
			Increment();
		}

		private void OnValueDecrease(object sender, RoutedEventArgs e)
		{
			Decrement();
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
			}
		}

		private void OnMouseWheelUpDown(object sender, MouseWheelEventArgs e)
		{
			if (!(sender is TextBox))
				return;

			if (e.Delta > 0)
			{
				Increment();
			}
			else if (e.Delta < 0)
			{
				Decrement();
			}
			// Marking the event handled stops it from routing further; a zero delta is consumed
			// without stepping.
			e.Handled = true;
		}

		private void RaiseValueChanged()
		{
			// The text is pushed into SpinnerValue first, so handlers read the committed value.
			SpinnerValue = spinnerText.Text;
			if (ValueChanged != null)
				ValueChanged(this, new ValueChangedEventArgs(SpinnerValue, null));
		}

		private void Increment()
		{
			double val = 0;
			if (!double.TryParse(spinnerText.Text, out val))
			{
				val = Minimum;
				spinnerText.Text = val.ToString(_valueFormatter, CultureInfo.CurrentCulture);
				RaiseValueChanged();
			}
			else if (Math.Round(val, Precision) < Math.Round(Maximum, Precision))
			{
				// Comparing at Precision decimals stops stepping once the shown value equals
				// Maximum, and then nothing is raised. The sum is clamped: Steps 1, Maximum 10 and
				// value 9.5 give 10.
				val = Math.Min(val + Steps, Maximum);
				spinnerText.Text = val.ToString(_valueFormatter, CultureInfo.CurrentCulture);
				RaiseValueChanged();
			}
		}

		private void Decrement()
		{
			double val = 0;
			if (!double.TryParse(spinnerText.Text, out val))
			{
				val = Minimum;
				spinnerText.Text = val.ToString(_valueFormatter, CultureInfo.CurrentCulture);
				RaiseValueChanged();
			}
			else if (Math.Round(val, Precision) > Math.Round(Minimum, Precision))
			{
				// Mirrors Increment: Steps 1, Minimum 0 and value 0.4 give 0.
				val = Math.Max(val - Steps, Minimum);
				spinnerText.Text = val.ToString(_valueFormatter, CultureInfo.CurrentCulture);
				RaiseValueChanged();
			}
		}

		private void spinnerText_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Each composed character must be a single space, dot or digit, and anything else is
			// swallowed, so a minus sign or comma cannot be typed.
			if (!Regex.IsMatch(e.Text, "^[ .0-9]$"))
			{
				e.Handled = true;
			}

		}

		private void spinnerText_LostFocus(object sender, RoutedEventArgs e)
		{
			double val = 0;	
				
				// Empty, unparsable or out-of-range text is replaced by Minimum in default number
				// format, and ValueChanged is raised on every focus loss, even when nothing
				// changed.
				if (string.IsNullOrEmpty(spinnerText.Text) || (!double.TryParse(spinnerText.Text, out val) ||
				!(val >= Minimum && val <= Maximum)))
					spinnerText.Text = Minimum.ToString(CultureInfo.CurrentCulture);

			RaiseValueChanged();
			
		}

		private void spinnerText_PreviewMouseMove(object sender, MouseEventArgs e)
		{

		}

		private void _this_PreviewKeyDown(object sender, KeyEventArgs e)
		{			
				// Space is blocked here because the text-input filter lets it through.
				if (e.Key == Key.Space)				// Disable the space by user
					e.Handled = true;		
				// Enter commits the same way as losing focus.
				if (e.Key == Key.Return)
				{
					double val = 0;
					if (string.IsNullOrEmpty(spinnerText.Text) || (!double.TryParse(spinnerText.Text, out val) ||
					!(val >= Minimum && val <= Maximum)))
						spinnerText.Text = Minimum.ToString(CultureInfo.CurrentCulture);
					RaiseValueChanged();
				}
            
		}

	}
}
