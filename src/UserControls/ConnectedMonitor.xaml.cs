/*
 * Shows one monitor as a button that can turn into a text box, and lets a left or right click give
 * the monitor a virtual ID chosen by the enclosing ConnectionCompletedDialog. The control works on
 * the MonitorInfoModel in its DataContext. It finds the dialog through FindAncestor to get the
 * next ID, push the monitor onto the dialog's stack, enable Back and refresh every tooltip.
 * Emptying the text box and leaving it undoes the monitor's assignment.
 */
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ConnectedMonitor.xaml
    /// </summary>
    public partial class ConnectedMonitor : UserControl
    {
        public ConnectedMonitor()
        {
            InitializeComponent();
        }

        private void btnMonitor_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            makeEditable(true);
        }

        /// <summary>
        /// Exactly one of the two controls is visible: true shows the text box, false brings the
        /// button back.
        /// </summary>
        private void makeEditable(bool isEditable)
        {
            btnMonitor.Visibility = isEditable ? Visibility.Collapsed : Visibility.Visible;
            txtMonitor.Visibility = isEditable ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnMonitor_Click(object sender, RoutedEventArgs e)
        {
            var currentMonitor = ((MonitorInfoModel)DataContext);
            // A left click asks for the lowest free ID; the right-click handler passes false to
            // get the highest.
            setIDOnMouseClick(currentMonitor, true);
        }

        private void btnMonitor_RightClick(object sender, MouseButtonEventArgs e)
        {
            var currentMonitor = ((MonitorInfoModel)DataContext);
            setIDOnMouseClick(currentMonitor, false);
        }

        //When user clicks on the monitor (left or right click) we will set the id.
        private void setIDOnMouseClick(MonitorInfoModel currentMonitor, bool isLeftClick)
        {
            var parentDialog = this.FindAncestor<ConnectionCompletedDialog>();
            
            //If all the monitor's virtual id are not updated then it means that it is clicked for first time, we need to reset
            // the virtual ids assigned earlier. This will enable to incease the chance of eliminating duplicates.
            if (LFDSettingsModel.Current.MonitorCollection.Count(m => m.IsVirtualIDUpdated) == 0)
            {
                // The dialog's constructor seeds each virtual ID with the monitor's own ID, and
                // the first click wipes those seeds.
                foreach (var mon in LFDSettingsModel.Current.MonitorCollection)
                    mon.VirtualMonitorID = null;
            }

            // A monitor that already has an ID ignores further clicks until Back, Reset or an
            // emptied text box clears its flag.
            if (!currentMonitor.IsVirtualIDUpdated && parentDialog != null)
            {
                currentMonitor.VirtualMonitorID = parentDialog.GetNextAvailableID(isLeftClick);
                currentMonitor.IsVirtualIDUpdated = true;
                parentDialog.btnBack.IsEnabled = true;
                // Being on the stack takes this ID out of the free pool for later clicks and lets
                // Back undo it.
                parentDialog.UpdatedMonitorIDStack.Push(currentMonitor);
                updateToolTip();
            }
        }

        private void updateToolTip()
        {
            var parentDialog = this.FindAncestor<ConnectionCompletedDialog>();
            if (parentDialog != null)
            {
                parentDialog.UpdateToolTip();
            }
        }

        private void txtMonitor_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits the same way leaving the box does; that handler ignores its arguments,
            // so nulls are passed.
            if (e.Key == Key.Return)
                txtMonitor_LostFocus(null, null);
        }

        private void txtMonitor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each text input event must be one digit; anything else, such as 'a' or '-', is
            // swallowed.
            if (!System.Text.RegularExpressions.Regex.IsMatch(e.Text, "^[0-9]$"))
                e.Handled = true;
        }

        private void txtMonitor_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box puts the monitor back in the unassigned state and recomputes the
            // tooltips.
            if (!isVirtualMonitorIDValid)
            {
                var currentMonitor = ((MonitorInfoModel)DataContext);
                currentMonitor.VirtualMonitorID = null;
                currentMonitor.IsVirtualIDUpdated = false;

                var parentDialog = this.FindAncestor<ConnectionCompletedDialog>();
                if (parentDialog != null)
                {
                    parentDialog.UpdateToolTip();
                }
            }
            makeEditable(false);
        }

        private bool isVirtualMonitorIDValid
        {
            get
            {
                if (string.IsNullOrEmpty(txtMonitor.Text))
                    return false;
                return true;
            }
        }
    }


}
