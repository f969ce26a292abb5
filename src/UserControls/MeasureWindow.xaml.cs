/*
 * A BasePopupWindow whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Media.Animation;
using DorveTra.GUIHelpers;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for MeasureWindow.xaml
    /// </summary>
    public partial class MeasureWindow : BasePopupWindow
    {
        public MeasureWindow()
        {
            InitializeComponent();
        }
    }
}
