/*
 * Popup window whose contents come entirely from its XAML; the code only initializes that markup.
 */
using System.Windows;
using System.Windows.Controls;
using DorveTra.Common;
using DorveTra.GUIHelpers;

namespace DorveTra.UserControls
{
    public partial class MoreCalibration : BasePopupWindow
    {
        public MoreCalibration()
        {
            this.InitializeComponent();
        }
    }
}
