/*
 * Source-selection panel bound to the shared `LFDSettingsModel`. `Apply_Click` checks that a
 * monitor is connected and, in Selected mode, that one is selected. `HandleFormData` then pushes
 * the combo text into the model, sends the input change through the wrapper singleton, and
 * rewrites the settings text of each affected monitor. It brackets that work with
 * `SetCallbackForMonitorSettings` and `ResetCallback`.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using MDCUtilityCLIWrapper;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for Source.xaml
    /// </summary>
    public partial class Source : UserControl
    {
        /// <summary>
        /// Used only inside `HandleFormData`, where it is reassigned on every apply.
        /// </summary>
        private System.Windows.Data.BindingExpression be;
        
        public Source()
        {
            this.InitializeComponent();
            this.DataContext = LFDSettingsModel.Current;
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            if (LFDSettingsModel.Current.MonitorCollection.Count(m=>m.MonitorStatus != Status.NotConnected) < 1)
            {
                ACMMessageBox.Show("Please connect a monitor first.", "Monitor Settings");
                return;
            }

            // In Selected mode, having zero selected monitors would send a change to none, so the
            // apply stops with a message.
            if (LFDSettingsModel.Current.SourceApplyTo == MonitorsSelection.Selected &&
                LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
            {
                ACMMessageBox.Show("Please select a monitor.", "Monitor Settings");
                return;
            }

            HandleFormData();

        }

        private void HandleFormData()
        {
            this.Cursor = Cursors.Wait;
            // `UpdateSource` forces the combo text into the bound model property now, before the
            // model is read below.
            be = sourceSelection.GetBindingExpression(ComboBox.TextProperty);
            be.UpdateSource();
            var currentView = LFDSettingsModel.Current;

            currentView.ConnectionObj.SetCallbackForMonitorSettings();

            if (currentView.MonitorCollection.Count > 0)
            {
                // `Enum.Parse` needs the selected item's text to match a `VideoInputs` member
                // name; the member's numeric value is what gets sent.
                VideoInputs sourceInput = (VideoInputs)Enum.Parse(typeof(VideoInputs), sourceSelection.SelectedItem.ToString());
                int input = Convert.ToInt32(sourceInput, System.Globalization.CultureInfo.CurrentCulture);
                // A value of 0 sends nothing, yet the loop below still rewrites the monitors'
                // texts.
                if (input != 0)
                {
                    MDCUtilityCLIWrapper.MDCUtilityCLIWrapper _mdcUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                    // True applies the source to all monitors, false to the selected ones.
                    _mdcUtilityCLIWrapper.ChangeSource(currentView.SourceApplyTo == MonitorsSelection.All? true: false, input);
                }

                foreach (var item in currentView.MonitorCollection)
	            {
                    // A monitor is updated only if it is connected and either mode is All or it is
                    // selected.
                    if (item.MonitorStatus != Status.NotConnected && ((currentView.SourceApplyTo == MonitorsSelection.Selected && item.IsMonitorSelected) || currentView.SourceApplyTo == MonitorsSelection.All))
                    {
                        // The text comes from each monitor's own `Source` value, not from the
                        // combo box.
                        item.MonitorSettingsText = "Source: " + item.Source.ToString();
                    }
                }
            }
            //After chang setup value, reset the flags.
            currentView.ConnectionObj.ResetCallback();
            this.Cursor = Cursors.Arrow;

        }     
    }
}
