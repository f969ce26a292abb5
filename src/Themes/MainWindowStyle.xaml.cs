namespace DorveTra.themes
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MainWindowStyle.xaml
    /// </summary>
    public partial class MainWindowStyle
    {
        #region Constructor

        /// <summary>
        /// Default constructor initialization to initialize this member
        /// </summary>
        public MainWindowStyle()
        {

        }

        #endregion
    }
}
