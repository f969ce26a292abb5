/*
 * Calibration window owned by the application's main window that consumes every key press it
 * receives.
 */
using System.Windows;
using System.Windows.Input;
using wf = System.Windows.Forms;

using DorveTra.Common;
using DorveTra.ViewModel;
using DorveTra.GUIHelpers;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for InnerPatternScreen.xaml
    /// </summary>
    public partial class InnerPatternScreen : CalibrationBaseWindow
    {
        public InnerPatternScreen()
        {
            InitializeComponent();
            // Setting the owner keeps this screen above the main window and closes it along with
            // that window.
            Owner = Application.Current.MainWindow;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The key is marked handled before the base call, so later routed handlers see it as
            // already consumed.
            e.Handled = true;
            base.OnKeyDown(e);
        }        
    }
}
