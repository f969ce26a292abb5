namespace DorveTra.UserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DockableWindowHeader.xaml
    /// </summary>
    public partial class DockableWindowHeader
    {
        /// <summary>
        /// Callback for minimize button clicks
        /// </summary>
        public delegate void MinimizeClick();

        /// <summary>
        /// Event handler for minimize buttons
        /// </summary>
        public event MinimizeClick OnMinimizeClick;

        /// <summary>
        /// Callback for maximize/restore button clicks
        /// </summary>
        public delegate void RestoreClick();

        /// <summary>
        /// Event handler for Max/Restore button
        /// </summary>
        public event RestoreClick OnRestoreClick;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DockableWindowHeader()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// The header only raises events; the hosting window decides what minimise and restore do.
        /// </summary>
        private void Min_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing; the null check avoids a
            // NullReferenceException.
            if (OnMinimizeClick != null)
                OnMinimizeClick();
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
           // As with minimise, a click with no subscriber is ignored.
           if (OnRestoreClick != null)
                OnRestoreClick();
        }
    }
}
