using System;
using DorveTra.Common;
using DorveTra.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for Matrix.xaml
    /// </summary>
    public partial class Matrix : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to HorizontalS when no Direction is set.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(TraversalSequence), typeof(Matrix),
            new UIPropertyMetadata(TraversalSequence.HorizontalS, new PropertyChangedCallback(OnDirectionChanged)));

        public TraversalSequence Direction
        {
            get => (TraversalSequence)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        #endregion

        public Matrix()
        {
            this.InitializeComponent();
            // Deferred to Loaded because the item template's UniformGrid is not in the visual tree
            // during construction.
            this.Loaded += Matrix_Loaded;
        }

        private void Matrix_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetGridRowsAndColumns();
            this.RefreshDataContext();
        }

        private static void OnDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets the itempresenter for listbox and the Unifom grid for the itempresenter to which the rows and columns are binded 
        /// </summary>
        private void SetGridRowsAndColumns()
        {
            // Leaves the grid unchanged if the presenter or UniformGrid has not been generated
            // yet, which is why this is called again after ItemsSource is set.
            var itemsPresenter = UIHelpers.GetFirstChildOfType<ItemsPresenter>(this.lstContainer);

            if (itemsPresenter != null)
            {
                var uniformGrid = UIHelpers.GetFirstChildOfType<UniformGrid>(itemsPresenter);

                if (uniformGrid != null)
                {
                    // With MatrixRows 2 and MatrixColumns 3, the grid has six cells filled row by
                    // row.
                    uniformGrid.Rows = LFDSettingsModel.Current.ConnectionObj.MatrixRows;
                    uniformGrid.Columns = LFDSettingsModel.Current.ConnectionObj.MatrixColumns;
                }
            }
        }

        /// <summary>
        /// Refreshes the DataContext when the page or the Matrix or GridControl usercontrol loads. 
        /// </summary>
        public void RefreshDataContext()
        {
            // Errors are logged and not rethrown, so a Loaded handler never raises them.
            try
            {
                // Assigns a MonitorCollection to the Matrix
                this.lstContainer.ItemsSource = LFDSettingsModel.Current.MonitorCollection;
                this.SetGridRowsAndColumns();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
    }
}
