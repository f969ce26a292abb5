/*
 * Code-behind for the connection panel, bound to LFDSettingsModel.Current.ConnectionObj. Row and
 * column spinner edits take a two-step path. First the model's PropertyChanged event sets
 * _rowChanged or _columnChanged. Then the spinner's own change handler pushes its binding and
 * rebuilds the monitor collection only if the matching flag was set, clearing the flag afterwards.
 * Static helpers place dialog windows relative to the main window and show connection error
 * messages chosen by a code.
 */
#region Directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Microsoft.Win32;
using DorveTra.CommonControls;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using ACMWorkflowCLIWrapper;
#endregion

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for Connection.xaml
    /// </summary>
    public partial class Connection : UserControl
    {
        /// <summary>
        /// Divisor and offsets used by SetInnerPatternWindowPos.
        /// </summary>
        private const int TWO = 2;
        private const int FORTY = 40;
        private const int FIFTY = 50;
        #region Notification Message Constants
        private const int MESSAGE_TYPE_DEVICE_MISPLACED = 1;
        private const int MESSAGE_TYPE_DEVICE_DISCONNECTED = 2;
        private const int MESSAGE_TYPE_DEVICE_CALIBRATION_CANCELLED = 3;
        private const int MESSAGE_TYPE_AUTOMATIC_CALIBRATION_STARTING = 4;
        private const int MESSAGE_TYPE_LFD_CALIBRATOR_DEVICE_NOT_PLACED_CORRECT = 5;
        private const int MESSAGE_TYPE_LFD_TARGET_LUM_MORE_THAN_SUPPORTED = 6;
        private const int MESSAGE_TYPE_AUTOMATIC_CALIBRATION_COMPLETED = 7;
        private const int MESSAGE_TYPE_AUTOMATIC_CALIBRATION_FAILED = 8;
        private const int MESSAGE_TYPE_LFD_NOT_SUPPORTED = 9;
        private const int MESSAGE_TYPE_COMMUNICATION_FAILED = 10;
        private const int TARGET_MORE_THAN_MAX_LUMINANCE = 11;

        //MTP
        private const int MESSAGE_TYPE_COM_PORT_BLOCKED = 100;
        private const int MESSAGE_TYPE_FAILED_TO_CONNECTTO_LFD = 201;
        #endregion
        /// <summary>
        /// Set by OnRowColumnValueChange when the model reports a MatrixRows change, and cleared by
        /// RowsChanged; _columnChanged does the same for MatrixColumns.
        /// </summary>
        private bool _rowChanged = false;
        private bool _columnChanged = false;
        public Connection()
        {
            this.InitializeComponent();
            this.RefreshDataContext(false);
        }


        public void RefreshDataContext(bool bCalledForSavedFile)
        {
            this.DataContext = LFDSettingsModel.Current.ConnectionObj;
            // The handler is added on every call, including the constructor's; for the same
            // ConnectionObj, extra subscriptions only set the same flag again.
            LFDSettingsModel.Current.ConnectionObj.PropertyChanged += new PropertyChangedEventHandler(OnRowColumnValueChange);
            LFDSettingsModel.Current.ConnectionObj.RefreshMonitorInfoCollection(bCalledForSavedFile);
            // Cleared after the refresh, so the control starts out unchanged whatever the refresh
            // did to this static flag.
            MonitorInfoModel.IsMonitorPropertyChanged = false;
        }


        /// <summary>
        /// Utility function to place the window at the main window's position and keep it on top
        /// </summary>
        public static void SetWindowPosToMainWindowTopmost(Window wnd)
        {
            // Without a main window, the target window is left where it is. Otherwise its top-left
            // corner is aligned with the main window's, and it stays above other windows.
            if (Application.Current.MainWindow != null)
            {
                wnd.Left = Application.Current.MainWindow.Left;
                wnd.Top = Application.Current.MainWindow.Top;
                wnd.Topmost = true;
            }
        }

        public static void SetInnerPatternWindowPos(Window wnd, bool bisNUCDlg)
        {
            if (Application.Current.MainWindow != null)
            {
                // Positions come from the main window's size only, not from its Left or Top. With
                // a 1200 by 800 main window, the bisNUCDlg dialog goes to (640, 400) and the other
                // dialog to (550, 350).
                if (bisNUCDlg)
                {
                    wnd.Left = Application.Current.MainWindow.Width / TWO + FORTY;
                    wnd.Top  = Application.Current.MainWindow.Height / TWO;
                }
                else
                {
                    wnd.Left = Application.Current.MainWindow.Width / TWO - FIFTY;
                    wnd.Top  = Application.Current.MainWindow.Height / TWO - FIFTY;
                }
            }
        }

        /// <summary>
        /// Event Handler for OnCancelPressed event
        /// </summary>
        private static void _Connection_OnCancelPressed()
        {
            //Indicate cancel to workflow (Workflow will inturn notify this to lower layers)
            WorkflowCLIWrapper.GetInstance().SetCancelPressed(true);
        }

        private void rs232CableChecked(object sender, EventArgs e)
        {
            // Checking this cable option also checks rdoBtnAllDispRJ45.
            this.rdoBtnAllDispRJ45.IsChecked = true;
        }

        /// <summary>
        /// Utility Function to pop up message box
        /// </summary>
        /// <param name="nMessageIndex"></param>
        /// <param name="bVerifyAll"></param>
        private static void UpadteMessage(int nMessageIndex, bool bVerifyAll)
        {
            string sTempMessage = string.Empty;

            // Only MESSAGE_TYPE_COM_PORT_BLOCKED and MESSAGE_TYPE_FAILED_TO_CONNECTTO_LFD show a
            // box; any other index falls through the switch and shows nothing.
            switch (nMessageIndex)
            {
                case MESSAGE_TYPE_COM_PORT_BLOCKED:
                    sTempMessage = string.Format(CultureInfo.CurrentCulture, "Com port is inaccessible or being used by another user.Please check it and Try Again!");
                    ACMMessageBox.Show(sTempMessage);
                    break;
                case MESSAGE_TYPE_FAILED_TO_CONNECTTO_LFD:
                    // With bVerifyAll, more than one unverified monitor gives the plural message.
                    // One or zero gives the single-LFD text, as does a call without bVerifyAll.
                    if (bVerifyAll == true)
                    {
                        int nDispNum = LFDSettingsModel.Current.GetNumberOfUnVerifiedMonitors();
                        if (nDispNum > 1)
                            sTempMessage = string.Format(CultureInfo.CurrentCulture, "Failed to connect to some LFDs. Please check LFDs status in monitor area!");
                        else
                            sTempMessage = string.Format(CultureInfo.CurrentCulture, "Failed to connect to LFD!");
                    }
                    else
                        sTempMessage = string.Format(CultureInfo.CurrentCulture, "Failed to connect to LFD!");
                    ACMMessageBox.Show(sTempMessage);
                    break;
            }
        }

        private void orderOfArrangementChanged(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button == null)
                return;
        }

        private void OnRowColumnValueChange(object sender, PropertyChangedEventArgs e)
        {
            // Only the two matrix size properties are tracked; every other property change is
            // ignored.
            if (e.PropertyName.Equals("MatrixRows"))
                this._rowChanged = true;
            if (e.PropertyName.Equals("MatrixColumns"))
                this._columnChanged = true;
        }

        private void ColumnsChanged(object sender, EventArgs e)
        {
            // UpdateSource runs first so the spinner value reaches the model. If that raises a
            // MatrixColumns change, _columnChanged is already set by the time it is checked below.
            BindingExpression be = this.Columns.GetBindingExpression(Spinner.SpinnerValueProperty);
            be.UpdateSource();
            if (this._columnChanged == true)
            {
                // The collection is rebuilt only when the model reported a change, so a spinner
                // event that leaves the value as it was does no rebuild.
                LFDSettingsModel.Current.ConnectionObj.RefreshMonitorInfoCollection(false);
            }
            // Cleared in either case, so a later event does not reuse an old change.
            this._columnChanged = false;
        }

        private void RowsChanged(object sender, EventArgs e)
        {
            BindingExpression be = this.Rows.GetBindingExpression(Spinner.SpinnerValueProperty);
            be.UpdateSource();
            // Same sequence as ColumnsChanged, keyed on _rowChanged and MatrixRows.
            if (this._rowChanged == true)
            {
                LFDSettingsModel.Current.ConnectionObj.RefreshMonitorInfoCollection(false);
            }
            this._rowChanged = false;
        }
    }
}
