/*
 * Displays one monitor tile whose DataContext is a MonitorInfoModel. When its context menu loads,
 * the menu is filled with the monitor's ID, cable, model, firmware, serial number and max
 * luminance. When its matrix part loads, the monitor takes the wall's row and column counts from
 * the shared connection and recomputes its border. The tile also exposes a Text dependency
 * property whose change handler passes the new value to SetText.
 */
using System.Windows;
using System.Windows.Controls;
using DorveTra.Common;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using System;
using System.Globalization;
using CalibratorUtilityCLIWrapper;
using MACProtocolCLIWrapper;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for Monitor.xaml
    /// </summary>
    public partial class Monitor : UserControl
    {
        /// <summary>
        /// Registered with an empty-string default; OnTextChanged runs on every change of the
        /// value.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Monitor), new UIPropertyMetadata("", OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var customControl = d as Monitor;
            if (customControl != null)
            {
                // A null new value is passed on as an empty string.
                SetText(e.NewValue as string ?? string.Empty);
            }
        }

        private static void SetText(string value)
        {
        }

        public Monitor()
        {
            this.InitializeComponent();
        }

        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is some other type; a null context falls through to
            // the blank labels.
            MonitorInfoModel monitor = (MonitorInfoModel)this.DataContext;
            if (monitor != null && monitor.MonitorStatus != Status.NotConnected)
            {
                txtID.Text = " - ID : " + monitor.MonitorID.ToString();
                txtConnectMethod.Text = " - Connected Method : " + monitor.Cable.ToString();
                txtModel.Text = " - Model Code : " + monitor.ModelName;
                txtFirmWare.Text = " - Software Version : " + monitor.FirmwareCode;
                txtSerialNum.Text = " - Serial Number : " + monitor.SerialNum; 
                // A max luminance of 0 gives " - Max Luminance : " with no number. Any other value
                // is formatted with the current culture.
                txtMaxLuminance.Text = " - Max Luminance : " + (monitor.PictureSettingsObj.ResultMaxLuminance == 0 ? string.Empty : monitor.PictureSettingsObj.ResultMaxLuminance.ToString(CultureInfo.CurrentCulture));

                txtID.ToolTip = txtID.Text;
                txtConnectMethod.ToolTip = txtConnectMethod.Text;
                txtModel.ToolTip = txtModel.Text;
                txtFirmWare.ToolTip = txtFirmWare.Text;
                txtSerialNum.ToolTip = txtSerialNum.Text;
                txtMaxLuminance.ToolTip = txtMaxLuminance.Text;
            }
            else
            {
                // For a missing or disconnected monitor, the labels keep their captions with no
                // values, which replaces anything shown for an earlier context.
                txtID.Text = " - ID : ";
                txtConnectMethod.Text = " - Connected Method : ";
                txtModel.Text = " - Model Code : ";
                txtFirmWare.Text = " - Software Version : ";
                txtSerialNum.Text = " - Serial Number : "; 
                txtMaxLuminance.Text = " - Max Luminance : ";

                txtID.ToolTip = txtID.Text;
                txtConnectMethod.ToolTip = txtConnectMethod.Text;
                txtModel.ToolTip = txtModel.Text;
                txtFirmWare.ToolTip = txtFirmWare.Text;
                txtSerialNum.ToolTip = txtSerialNum.Text; 
                txtMaxLuminance.ToolTip = txtMaxLuminance.Text;
            }
            // Marks the routed Loaded event as handled so it stops bubbling to ancestor elements.
            e.Handled = true;
        }
       
        private void MatrixLoaded(object sender, RoutedEventArgs e)
        {
            MonitorInfoModel monitor = (MonitorInfoModel)this.DataContext;
            if (null == monitor)
            {
                return;
            }

            // Rows and columns come from the shared connection, so every tile gets the same matrix
            // size before UpdateBorderSize uses it.
            monitor.Rows = LFDSettingsModel.Current.ConnectionObj.MatrixRows;
            monitor.Cols = LFDSettingsModel.Current.ConnectionObj.MatrixColumns;

            monitor.UpdateBorderSize();
        }
       
    }
}
