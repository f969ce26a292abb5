/*
 * Lets the user choose video input sources to clone calibration to. The list offers the distinct
 * sources of monitors that are neither selected nor NotConnected. Apply replaces the shared
 * model's CloneCalibrationVideoInputs with the chosen sources, then closes the window with a true
 * DialogResult.
 */
namespace DorveTra.UserControls
{
    using DorveTra.GUIHelpers;
    using DorveTra.ViewModel;
    using DorveTra.Common;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CloneCalibration.xaml
    /// </summary>
    public partial class CloneCalibration
    {
        #region Constructor

        /// <summary>
        /// Default constructor initialization to initialize this member
        /// </summary>
        public CloneCalibration()
        {
            InitializeComponent();
            // Distinct keeps a source from appearing twice when several monitors share it.
            lstInputSource.ItemsSource = (from m in LFDSettingsModel.Current.MonitorCollection
                                          where (!m.IsMonitorSelected && m.MonitorStatus != Status.NotConnected)
                                          select m.Source).Distinct();
        }

        #endregion

        #region Button Event Handlers

        /// <summary>
        /// Perform clone logic when apply is clicked
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event argument sender</param>
        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            CloneCalibration.HandleFormData(lstInputSource);
            // Gives a caller that used ShowDialog a true result, so it can tell Apply apart from
            // other ways of closing.
            DialogResult = true;
            Close();
        }

        #endregion

        #region Private Methods
        private static void HandleFormData(ListBox listBox)
        {
            // The list is cleared first so it holds only this selection; with nothing selected it
            // ends up empty.
            LFDSettingsModel.Current.CloneCalibrationVideoInputs.Clear();

            foreach (var s in listBox.SelectedItems)
            {
                // The items are the Source values bound in the constructor, so each one casts back
                // to VideoInputs.
                LFDSettingsModel.Current.CloneCalibrationVideoInputs.Add((VideoInputs)s);

            }
        }
        #endregion
    }
}
