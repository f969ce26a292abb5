/*
 * Shows the monitors of LFDSettingsModel.Current in a list laid out on a UniformGrid sized to the
 * configured matrix rows and columns. It can also move that list into a separate DockableWindow
 * and back. On load, RefreshDataContext binds the list, sizes the grid and rebuilds the items.
 * During the rebuild it lowers manualSelectionOperation, so the selection handler leaves the
 * luminance option alone. Seperate_Click detaches this control from the main window's UIContainer,
 * and Restore puts it back, with isDocked and dockableWindow as the state the two share.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using DorveTra.Common;
namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MatrixNew.xaml
    /// </summary>
    public partial class MatrixNew : UserControl
    {
        /// <summary>
        /// Added to the list's rendered height when sizing the separate window in Seperate_Click;
        /// WIDTH_OFFSET does the same for the width.
        /// </summary>
        private const int HEIGHT_OFFSET = 40;
        private const int WIDTH_OFFSET = 10;
        /// <summary>
        /// Holds this control while it is separated; a new one is created on each Seperate_Click,
        /// and Restore checks it together with isDocked before closing it.
        /// </summary>
        private DockableWindow dockableWindow;

        /// <summary>
        /// While true, every selection change counts as the user's and switches LuminanceSelection
        /// to SpecificValue; RefreshDataContext sets it false only around its own clear-and-re-add.
        /// </summary>
        public bool ManualSelectionOperation
        {
            get { return manualSelectionOperation; }
            set { manualSelectionOperation = value; }
        }
        private bool manualSelectionOperation = true;

        public MatrixNew()
        {
            InitializeComponent();            
            // The refresh waits for Loaded because the ItemsPresenter and UniformGrid it searches
            // for come from the list's template; before that the search can find nothing, and the
            // grid keeps its default size.
            this.Loaded += MatrixNew_Loaded;
        }
        private void MatrixNew_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshDataContext();
        }
        private void SetGridRowsAndColumns()
        {
            ItemsPresenter _itemsPresenter = UIHelpers.GetFirstChildOfType<ItemsPresenter>(lstContainer);
            if (_itemsPresenter != null)
            {
                UniformGrid _uniformGrid = UIHelpers.GetFirstChildOfType<UniformGrid>(_itemsPresenter);
                if (_uniformGrid != null)
                {
                    // The grid fills row by row, so for example 2 rows and 3 columns give six
                    // equal cells, with the first three monitors on the top row.
                    _uniformGrid.Rows = LFDSettingsModel.Current.ConnectionObj.MatrixRows;
                    _uniformGrid.Columns = LFDSettingsModel.Current.ConnectionObj.MatrixColumns;
                }
            }
        }

        /// <summary>
        /// Gives up after setting ItemsSource if no ItemsPresenter is found yet; any exception is
        /// logged and not rethrown.
        /// </summary>
        public void RefreshDataContext()
        {
            try
            {
                // Binds the live collection itself, so the Clear and Add calls below reach the
                // list as change notifications.
                lstContainer.ItemsSource = LFDSettingsModel.Current.MonitorCollection;

                ItemsPresenter _itemsPresenter = UIHelpers.GetFirstChildOfType<ItemsPresenter>(lstContainer);
                if (_itemsPresenter != null)
                {
                    UniformGrid _uniformGrid = UIHelpers.GetFirstChildOfType<UniformGrid>(_itemsPresenter);
                    if (_uniformGrid != null)
                    {
                        _uniformGrid.Rows = LFDSettingsModel.Current.ConnectionObj.MatrixRows;
                        _uniformGrid.Columns = LFDSettingsModel.Current.ConnectionObj.MatrixColumns;
                    }

                    // Takes a copy of the same monitor references first, because the source
                    // collection is emptied next and could not be enumerated while it is cleared.
                    var _monitorCollection = new System.Collections.ObjectModel.ObservableCollection<MonitorInfoModel>();
                    foreach (MonitorInfoModel monitorModel in LFDSettingsModel.Current.MonitorCollection)
                    {
                        MonitorInfoModel _record = monitorModel;
                        _monitorCollection.Add(_record);
                    }

                    // Clearing and re-adding the same monitors raises reset and add notifications,
                    // so the list rebuilds its item containers in the UniformGrid just sized. The
                    // selection changes this makes are not the user's, so the luminance option stays.
                    manualSelectionOperation = false;
                    LFDSettingsModel.Current.MonitorCollection.Clear();

                    foreach (MonitorInfoModel _model in _monitorCollection)
                    {
                        MonitorInfoModel _record = _model;
                        LFDSettingsModel.Current.MonitorCollection.Add(_record);
                    }
                    manualSelectionOperation = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
        private void lstContainer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (manualSelectionOperation)
            {
                LFDSettingsModel.Current.LuminanceSelection = LuminanceOption.SpecificValue;
            }

            // Fine-tune data is reloaded only while its tab is showing, so that page follows the
            // newly selected monitor.
            if (((MainWindow)(Application.Current.MainWindow)).tabHeaderFineTune.IsSelected) ((MainWindow)(Application.Current.MainWindow)).FineTuneControl.GetFineTuneDataForSelectedMonitor();
        }
        #region maximize matrix 
        /// <summary>
        /// seperate the video wall from main window and set it as a dependent window
        /// </summary>
        private void Seperate_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            dockableWindow = new DockableWindow();
            dockableWindow.Owner = mainWindow;

            // The separate window is sized from the list's current rendered size, so the matrix
            // appears at the size it had in the main window.
            dockableWindow.Height = this.lstContainer.ActualHeight + HEIGHT_OFFSET;
            dockableWindow.Width = this.lstContainer.ActualWidth + WIDTH_OFFSET;
            // Backgrounds are cleared while separated; RestoreVideoWall reloads both images when
            // the control returns.
            Header.Background = null;
            gridContainer.Background = null;
            ///remove videowall from main window and set it to seperate window            
            mainWindow.UIContainer.Children.Remove(this);
            dockableWindow.matrixContainer.Children.Add(this);
            // Hiding the separate button keeps the control from being separated a second time
            // while it is already in the window.
            btnSeperate.Visibility = Visibility.Hidden;
            txtMonitor.Visibility = Visibility.Hidden;
            dockableWindow.Show();
            isDocked = true;
        }
        /// <summary>
        /// restore the video wall to main window,remove the videowall from docked window
        /// </summary>
        private void RestoreVideoWall()
        {
            // Removes index 0 on the basis that this control is the first child of
            // matrixContainer, as Seperate_Click added it.
            dockableWindow.matrixContainer.Children.RemoveAt(0);
            ((MainWindow)Application.Current.MainWindow).UIContainer.Children.Add(this);
            // Puts the control back in the first row and column of the main window's container.
            Grid.SetColumn(this, 0);
            Grid.SetRow(this, 0);
            try
            {
                // Images load from application resources; a failure here is swallowed and leaves
                // the backgrounds empty.
                Header.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Images/dock_header.png", UriKind.RelativeOrAbsolute)));
                gridContainer.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Images/dock_background.png", UriKind.RelativeOrAbsolute)));
            }
            catch
            {
            }
            btnSeperate.Visibility = Visibility.Visible;
            txtMonitor.Visibility = Visibility.Visible;
        }

        public void Restore()
        {
            // Does nothing if the control was never separated or was already restored, so repeated
            // calls are harmless.
            if (dockableWindow != null && isDocked)
            {
                isDocked = false;
                RestoreVideoWall();
                // The window closes only after the control has been moved back into the main
                // window.
                dockableWindow.Close();
            }
        }
        private bool isDocked = false; //indicates video wall is in seperate window
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            Restore();
        }
        #endregion maximize matrix
    }
}
