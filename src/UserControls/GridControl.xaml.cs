using System.Windows;
using System.Windows.Controls;
using DorveTra.ViewModel;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Data;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for GridControl.xaml
    /// </summary>
    public partial class GridControl : UserControl
    {
        public GridControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so that MonitorList exists when the view is sorted.
            this.RefreshDataContext();
        }

        /// <summary>
        /// Refreshes the DataContext when the page or the Matrix or MainPanel usercontrol loads. 
        /// </summary>
        public void RefreshDataContext()
        {
            this.DataContext = LFDSettingsModel.Current;

            // Sorts by MonID ascending by default.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.MonitorList.ItemsSource);
            // GetDefaultView returns null while ItemsSource is null, so sorting is skipped until a
            // source is bound.
            if (dataView != null)
            {
                // Cleared first so repeated refreshes keep a single MonID sort instead of stacking
                // duplicates.
                dataView.SortDescriptions.Clear();
                dataView.SortDescriptions.Add(new SortDescription("MonID", ListSortDirection.Ascending));
                dataView.Refresh();
            }
        }

        /// <summary>
        /// Sets the checkbox header select all button template to the code behind
        /// </summary>
        private void MonitorList_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject dep = sender as DependencyObject;

            // iteratively traverse the visual tree
            while ((dep != null) && !(dep is Button))
            {
                // Follows only the first child at each level, so the header button must lie on
                // that path.
                dep = VisualTreeHelper.GetChild(dep, 0);
            }

            Button btn = dep as Button;
            var selectAllButtonTemplate = FindResource("SelectAllButtonTemplate");
            btn.Style = selectAllButtonTemplate as Style;
        }
    }
}
