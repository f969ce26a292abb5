/*
 * Lets the user renumber the connected monitors by clicking them, then reorders the shared monitor
 * collection to match. Each click gives a monitor a virtual ID from the IDs not yet handed out and
 * pushes it onto UpdatedMonitorIDStack. That stack marks IDs as used, and Back pops it to undo the
 * latest assignment. Reset and closing clear it. Tooltips tell each unassigned monitor which ID a
 * left click would give it, and the next-step handler checks the virtual IDs before rebuilding the
 * collection in the new order.
 */
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ConnectionCompletedDialog.xaml
    /// </summary>
    public partial class ConnectionCompletedDialog : BasePopupWindow
    {
        private Stack<MonitorInfoModel> updatedMonitorIDStack;
        public Stack<MonitorInfoModel> UpdatedMonitorIDStack
        {
            get
            {
                return updatedMonitorIDStack;
            }
            set
            {
                updatedMonitorIDStack = value;
            }
        }

        private string toolTipText = "Click to set this monitor as ID ";
        
        public ConnectionCompletedDialog()
        {
            InitializeComponent();
            // The stack must exist before UpdateToolTip runs, because the free-ID lookup reads it.
            UpdatedMonitorIDStack = new Stack<MonitorInfoModel>();
            UpdateToolTip();
            //Set the virtual id as id initially, we want to assign the actual id first
            foreach (var mon in LFDSettingsModel.Current.MonitorCollection)
                mon.VirtualMonitorID = mon.MonitorID;
            btnSave.Focus();
        }

        /// <summary>
        /// Returns the next available Id based on what triangle the user clicked
        /// </summary>
        /// <param name="isLeftClick">true for left</param>
        /// <returns></returns>
        public int GetNextAvailableID(bool isLeftClick)
        {
            return isLeftClick ? GetNextAvailableMinID() : GetNextAvailableMaxID();
        }

        /// <summary>
        /// Left Id
        /// </summary>
        /// <returns>Left Id</returns>
        public int GetNextAvailableMinID()
        {
            // An ID counts as taken when some stacked monitor holds it as its virtual ID. Example:
            // IDs 1, 2 and 3, with one stacked monitor holding 1, give 2 here and 3 from the max
            // version.
            var nextAvailableMonitorID = LFDSettingsModel.Current.MonitorCollection
                                                .Where(m => !UpdatedMonitorIDStack.Any(cm => cm.VirtualMonitorID == m.MonitorID))
                                                .Min(m => m.MonitorID);
            // When the filtered minimum is null, the smallest ID in the whole collection is
            // returned instead.
            return nextAvailableMonitorID != null ? (int)nextAvailableMonitorID : (int)LFDSettingsModel.Current.MonitorCollection.Min(m => m.MonitorID);
        }

        /// <summary>
        /// Right Id
        /// </summary>
        /// <returns>Right Id</returns>
        public int GetNextAvailableMaxID()
        {
            var nextAvailableMonitorID = LFDSettingsModel.Current.MonitorCollection
                                                .Where(m => !UpdatedMonitorIDStack.Any(cm => cm.VirtualMonitorID == m.MonitorID))
                                                .Max(m => m.MonitorID);
            return nextAvailableMonitorID != null ? (int)nextAvailableMonitorID : (int)LFDSettingsModel.Current.MonitorCollection.Max(m => m.MonitorID);
        }
        
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing by any route clears every virtual ID, flag and the stack.
            resetVirtualCollection();
            base.OnClosing(e);
        }

        /// <summary>
        /// Updates the tool tip based on whether the monitor's virtual id is updated or not.
        /// </summary>
        public void UpdateToolTip()
        {
            foreach (var con in LFDSettingsModel.Current.MonitorCollection)
                if (!con.IsVirtualIDUpdated)
                    con.ConnectedMonitorToolTip = toolTipText + GetNextAvailableMinID().ToString(CultureInfo.CurrentCulture);
                else
                    con.ConnectedMonitorToolTip = string.Empty;
        }

        private void NextStepClick(object sender, RoutedEventArgs e)
        {
            var collection = LFDSettingsModel.Current.MonitorCollection;
            // Every monitor needs a virtual ID, and all of them must differ, before any
            // reordering.
            if (collection.Count(m => m.VirtualMonitorID == null) > 0)
                ACMMessageBox.Show("Please set Id for all monitors.", "Error");
            else if (collection.Select(m => m.VirtualMonitorID).Distinct().Count() != collection.Count)
                ACMMessageBox.Show("Monitor IDs are duplicate.", "Error");
            else
            {
                // Monitors are queued first because the collection is cleared only after every
                // position has been resolved.
                var monitorList = new Queue<MonitorInfoModel>();
                bool isErrorWhileOrdering = false;
                int index;
                for (index = 0; index < collection.Count; index++)
                {
                    // Position index takes the monitor whose real ID equals the virtual ID at that
                    // position. Example: A (ID 1, virtual 2) and B (ID 2, virtual 1) produce B
                    // then A.
                    var m = collection.FirstOrDefault(mo => mo.MonitorID == collection[index].VirtualMonitorID);
                    if (m == null)
                    {
                        // A virtual ID that matches no real ID stops the loop, leaving index at
                        // the bad entry for the message below.
                        isErrorWhileOrdering = true;
                        break;
                    }
                    monitorList.Enqueue(m);
                }
                if (isErrorWhileOrdering)
                {
                    monitorList.Clear();
                    ACMMessageBox.Show("Please enter valid Monitor IDs only. Wrong ID : " + collection[index].VirtualMonitorID, "Error");
                    return;
                }
                ((MainWindow)Application.Current.MainWindow).tabHeaderPic.IsEnabled = true;
                ((MainWindow)Application.Current.MainWindow).tabHeaderPic.IsSelected = true;
                collection.Clear();
                while (monitorList.Count > 0)
                    collection.Add(monitorList.Dequeue());
                resetVirtualCollection();
                this.Close();
            }
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            this.btnBack.IsEnabled = false;
            resetVirtualCollection();
            UpdateToolTip();
        }

        private void resetVirtualCollection()
        {
            // Walks the items shown in MatrixControl's list rather than the settings collection.
            foreach (var mon in this.MatrixControl.lstContainer.Items)
            {
                ((MonitorInfoModel)mon).IsVirtualIDUpdated = false;
                ((MonitorInfoModel)mon).VirtualMonitorID = null;
            }
            UpdatedMonitorIDStack.Clear();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Back is enabled on each push and disabled by Reset or when the stack empties, so the
            // pop takes the latest assignment.
            MonitorInfoModel m = UpdatedMonitorIDStack.Pop();
            m.VirtualMonitorID = null;
            m.IsVirtualIDUpdated = false;
            if (UpdatedMonitorIDStack.Count == 0)
                btnBack.IsEnabled = false;
            UpdateToolTip();
        }
    }
}
