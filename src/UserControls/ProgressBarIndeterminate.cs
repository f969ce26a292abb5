using System.Windows;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ProgressBarIndeterminate.xaml
    /// </summary>
    public partial class ProgressBarIndeterminate
    {
        #region Fields

        private const int TWO = 2;
        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProgressBarIndeterminate()
        {
            InitializeComponent();
            // Delegate that is used to run the location logic for the window
            RoutedEventHandler centerOnOwner = (s, e) =>
            {
                // Without an owner, the window keeps the position WPF gave it.
                if (Owner == null)
                    return;
                // This runs on Loaded because ActualWidth and ActualHeight are only known after
                // layout. Example: an owner at Left 100 and Width 800, with this window 200 wide,
                // gives Left 100 + (800 - 200) / 2 = 400.
                this.Left = this.Owner.Left + (this.Owner.Width - this.ActualWidth) / TWO;
                this.Top = this.Owner.Top + (this.Owner.Height - this.ActualHeight) / TWO;
            };
            
            Loaded += centerOnOwner;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Close the dialog
        /// </summary>
        public void CloseDialog()
        {
            // The close is queued on the dispatcher so it can be requested from any thread. It
            // runs later, not before this method returns.
            this.Dispatcher.BeginInvoke(new System.Action(() => this.Close()));
        }

        /// <summary>
        /// Hides the window
        /// </summary>
        public void HideDialog()
        {
            this.Hide();
        }

        /// <summary>
        /// Shows the window
        /// </summary>
        public void ShowProgressDialog()
        {
            this.Show();
        }
        #endregion

    }
}
