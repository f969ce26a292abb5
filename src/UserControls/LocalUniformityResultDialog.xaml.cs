/*
 * Shows the outcome of a local uniformity check. The constructor stores the given result in the
 * shared settings model, binds to that model and rates the overall measured delta. On load, the
 * dialog walks the visual tree to reposition and color each per-zone value. Both ratings use the
 * same thresholds: below 1.0 is green, from 1.0 up to 4.0 is blue, and anything else is gray. The
 * remove button reverts the adjustment through the workflow wrapper only when the check passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorveTra.Calibration;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Calibration;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for LocalUniformityResultDialog.xaml
    /// </summary>
    public partial class LocalUniformityResultDialog : UserControl
    {
        public LocalUniformityResultDialog(LocalUniformityResultData uniformityResult)
        {
            InitializeComponent();
            // The result must be stored before LoadData runs, because LoadData reads it back from
            // the shared model rather than from the parameter.
            LFDSettingsModel.Current.UniformityResult = uniformityResult;
            this.DataContext = LFDSettingsModel.Current;         
            LoadData();
            
        }

        /// <summary>
        /// Lazily yields every descendant of type T, depth-first, with each parent before its
        /// children. A null root yields nothing.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        public void LoadData()
        {
            // MeasuredDelta is converted using the current culture.
            double measuredDelta = Convert.ToDouble(LFDSettingsModel.Current.UniformityResult.MeasuredDelta, CultureInfo.CurrentCulture);
            string result = "Normal";
            this.txtMeasuredDeltaDesc.Foreground = new SolidColorBrush(Color.FromRgb(81, 81, 81));
            
            // Example: 0.5 gives Excellent (green), 2.3 gives Good (blue), and 4.0 or above gives
            // Normal (gray).
            if(measuredDelta < excellentThreshold) 
            {
                result = "Excellent";
                this.txtMeasuredDeltaDesc.Foreground = new SolidColorBrush(Color.FromRgb(18, 159, 58));
            }
            else if(measuredDelta >= excellentThreshold && measuredDelta < goodThreshold)
            {
                result = "Good";
                this.txtMeasuredDeltaDesc.Foreground = new SolidColorBrush(Color.FromRgb(25, 113, 194));
            }
            else {
                result = "Normal";
                this.txtMeasuredDeltaDesc.Foreground = new SolidColorBrush(Color.FromRgb(81, 81, 81));
            }

            // A failed check overrides the rating to Normal whatever the delta, so a FAIL with
            // delta 0.5 still reads Normal.
            if (LFDSettingsModel.Current.UniformityResult.UniformityResult == UniformityResult.FAIL)
            {
                result = "Normal";
                this.txtMeasuredDeltaDesc.Foreground = new SolidColorBrush(Color.FromRgb(81, 81, 81));
            }

            // Guidance appears only for a Normal rating with a delta strictly above 4.0. A delta
            // of 5.2 shows it, exactly 4.0 does not, and a FAIL with delta 0.5 does not.
            if (result == "Normal" && measuredDelta > guidedThreshold)
            {
                labelGuidedMessage.Visibility = Visibility.Visible;
            }
            else
            {
               
                labelGuidedMessage.Visibility = Visibility.Collapsed;
            }
            
            // Shows the rating followed by the raw MeasuredDelta value in parentheses.
            this.txtMeasuredDeltaDesc.Text = result + "(" + LFDSettingsModel.Current.UniformityResult.MeasuredDelta + ")";
            // The list renders the per-zone deltas, and ResultDlg_Loaded restyles their ItemText
            // blocks.
            this.resultList.ItemsSource = LFDSettingsModel.Current.UniformityResult.ResultDeltaValues;
           
        }

        /// <summary>
        /// Records that the user asked to remove the adjustment. It is set even after a failed
        /// check, when nothing is reverted.
        /// </summary>
        public bool RemoveAdjustment {get {return removeAdjustment;} set {removeAdjustment = value;}}

        private void RemoveAdjustment_Click(object sender, RoutedEventArgs e)
        {
            RemoveAdjustment = true;
            // The revert is sent only for a passed check. In either case the button is then
            // disabled, so it cannot be pressed a second time.
            if(LFDSettingsModel.Current.UniformityResult.UniformityResult == UniformityResult.PASS)
            {
                ACMWorkflowCLIWrapper.WorkflowCLIWrapper wrapper = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
                wrapper.RevertLocalUniformityAdjustment();
            }
            btnRemoveAdjustment.IsEnabled = false;
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            CalibrationMethods.Current.CalibResultDlg.GetResult();
        }

        private void ResultDlg_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded so that the TextBlocks generated for the list items can be found in
            // the visual tree.
            foreach (var textBlock in FindVisualChildren<TextBlock>(this))
            {
                if (textBlock.Name == "ItemText")
                {
                    var t = textBlock.Margin;
                    // Offsets depend on grid size. A 7x7 grid uses smaller margins (17, 15) than
                    // 5x5 (29, 20) or 5x3 (30, 39), and any other size falls back to the 5x3
                    // values.
                    switch (LFDSettingsModel.Current.DisplayMonitor.PictureSettingsObj.UniformitySizeMatrix)
                    {
                        case DorveTra.Common.UniformitySize.FiveByThree:
                            t.Left = 30; t.Top = 39;
                            break;
                        case DorveTra.Common.UniformitySize.FiveByFive:
                            t.Left = 29; t.Top = 20;
                            break;
                        case DorveTra.Common.UniformitySize.SevenBySeven:
                            t.Left = 17; t.Top = 15;
                            break;
                        default:
                            t.Left = 30; t.Top = 39;
                            break;
                    }
                    // Thickness is a struct, so the edited copy must be assigned back to take
                    // effect.
                    textBlock.Margin = t;

                    // Each ItemText is parsed as a number in the current culture. It is colored
                    // with the same thresholds as the overall delta, but without the FAIL
                    // override.
                    var measuredUniformity = Convert.ToDouble(textBlock.Text, CultureInfo.CurrentCulture);
                    if (measuredUniformity < excellentThreshold)
                        textBlock.Foreground = new SolidColorBrush(Color.FromRgb(18, 159, 58));
                    else if (measuredUniformity >= excellentThreshold && measuredUniformity < goodThreshold)
                        textBlock.Foreground = new SolidColorBrush(Color.FromRgb(25, 113, 194));
                    else
                        textBlock.Foreground = new SolidColorBrush(Color.FromRgb(81, 81, 81));
                }
            }
        }

        private bool removeAdjustment = false;
        private readonly double excellentThreshold = 1.0;
        /// <summary>
        /// goodThreshold and guidedThreshold are both 4.0, so any delta that earns guidance is
        /// already past the Good band.
        /// </summary>
        private readonly double goodThreshold = 4.0;
        private readonly double guidedThreshold = 4.0;
    }
}
