/*
 * Applies the IR remote-control setting chosen in a combo box to the connected monitors.
 * Apply_Click checks that at least one monitor is connected. When the apply target is Selected, it
 * also checks that at least one monitor is selected, then it calls HandleFormData. HandleFormData
 * pushes the combo's text into its bound source and installs the monitor-settings callback on the
 * shared connection. It then sends the enable or disable request through the MDC wrapper
 * singleton, updates the status text of each affected monitor and resets the callback. All state
 * is read from the shared LFDSettingsModel.Current.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using CommonUtilityCLIWrapper;
using MDCUtilityCLIWrapper;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for IRControl.xaml
    /// </summary>
    public partial class IRControl : UserControl
    {
        /// <summary>
        /// Holds the binding of the IR value combo box's Text property; it is fetched again on each
        /// apply.
        /// </summary>
        System.Windows.Data.BindingExpression be;

        /// <summary>
        /// initializes a new instance of the <see cref="IRControl"/> class.
        /// </summary>
        public IRControl()
        {
            this.InitializeComponent();
            // Binds the control to the shared settings model, so the combo selection and
            // apply-target choice live in the same object that HandleFormData reads.
            this.DataContext = LFDSettingsModel.Current;
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            // Counts monitors whose status is anything other than NotConnected; a count of zero
            // means no device can receive the command.
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.MonitorStatus != Status.NotConnected) < 1)
            {
                ACMMessageBox.Show("Please connect a monitor first.", "Monitor Settings");
            }
            else
            {
                // With the target set to Selected and no monitor selected, the command would reach
                // nothing, so the user is told and no request is sent.
                if ((LFDSettingsModel.Current.IRControlApplyTo == MonitorsSelection.Selected)
                                       && LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsMonitorSelected) == 0)
                {
                    ACMMessageBox.Show("Please select a monitor.", "Monitor Settings");
                    return;
                }
                this.HandleFormData();
            }
        }
        /// <summary>
        /// method to handle IR Control form data
        /// </summary>
        private void HandleFormData()
        {
            Cursor = Cursors.Wait;
            // Pushes the combo's visible text into the model before anything is read, so the model
            // matches the screen even if the binding has not updated it yet.
            be = this.irValueSelection.GetBindingExpression(ComboBox.TextProperty);
            be.UpdateSource();

            var lfdSettingsModel = LFDSettingsModel.Current;
            // Installs the monitor-settings callback on the shared connection for the duration of
            // the request; it is reset after the loop.
            lfdSettingsModel.ConnectionObj.SetCallbackForMonitorSettings();
            if (lfdSettingsModel.MonitorCollection.Count > 0)
            {
                // The selected item's text must match an IRControlState member name, or Enum.Parse
                // throws. Active is sent as 1 and any other state as 0. The first argument is true
                // only when the target is All.
                IRControlState controlState = (IRControlState)System.Enum.Parse(typeof(IRControlState), irValueSelection.SelectedItem.ToString());
                MDCUtilityCLIWrapper.MDCUtilityCLIWrapper mDCUtilityCLIWrapper = MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance();
                mDCUtilityCLIWrapper.EnableRemoteControl(lfdSettingsModel.IRControlApplyTo == MonitorsSelection.All, controlState == IRControlState.Active ? 1 : 0);

                foreach (var monitor in lfdSettingsModel.MonitorCollection)
                {
                    if (monitor.MonitorStatus != Status.NotConnected)
                    {
                        if ((lfdSettingsModel.IRControlApplyTo == MonitorsSelection.Selected && monitor.IsMonitorSelected) || lfdSettingsModel.IRControlApplyTo == MonitorsSelection.All)
                        {
                            // The label uses the monitor's own IRControl value, not controlState,
                            // so it shows whatever that property holds after the request.
                            monitor.MonitorSettingsText = "IR Control: " + monitor.IRControl.ToString();
                        }
                    }
                }
            }
            lfdSettingsModel.ConnectionObj.ResetCallback();
            Cursor = Cursors.Arrow;
        }
    }
}
