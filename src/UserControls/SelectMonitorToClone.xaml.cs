/*
 * Popup that lets the user pick a source monitor for cloning. The constructor fills the combo box
 * once from the shared settings model, listing only monitors whose status is not `NotConnected`.
 * The caller reads `GetCurrentSelected` after OK has set `DialogResult`.
 */
using System.Windows;
using System.Windows.Controls;
using DorveTra.GUIHelpers;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for SelectMonitorToClone.xaml
    /// </summary>
    public partial class SelectMonitorToClone : BasePopupWindow
    {
        public SelectMonitorToClone() : base("Clone", "Clone - Select Source Monitor", 400, 120, false, false, Helpers.CancelButton | Helpers.OkButton, ResizeMode.NoResize)
        {
            this.InitializeComponent();
            LFDSettingsModel view = LFDSettingsModel.Current;
            foreach (var item in view.MonitorCollection)
            {
                if (item.MonitorStatus != Common.Status.NotConnected)
                {
                    // Entries are one-based positions, so `VideoWallDataIndex` 2 appears as "3".
                    // The list is a snapshot and does not follow later status changes.
                    comboBoxMonitorPos.Items.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,"{0}", item.VideoWallDataIndex+1));
                }
            }
        }

        /// <summary>
        /// Returns the displayed one-based text, or an empty string when nothing is selected.
        /// </summary>
        public string GetCurrentSelected()
        {
            string id = "";
            if (comboBoxMonitorPos.SelectedValue != null)
            {
                id = comboBoxMonitorPos.SelectedValue.ToString();
            }
            return id;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Setting `DialogResult` to true tells a `ShowDialog` caller that the choice was
            // confirmed.
            this.DialogResult = true;
            Window w = Window.GetWindow(this);
            w.Close();
        }
    }
}
