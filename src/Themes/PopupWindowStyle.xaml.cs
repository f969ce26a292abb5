namespace DorveTra.Themes
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PopupWindowStyle.xaml
    /// </summary>
    public partial class PopupWindowStyle
    {
        #region Constructor

        /// <summary>
        /// Default constructor initialization to initialize this member
        /// </summary>
        public PopupWindowStyle()
        {
           
        }

        #endregion
    }
}
