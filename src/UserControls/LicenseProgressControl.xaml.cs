using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for the busy indicator.
    /// </summary>
    public partial class LicenseProgressControl : UserControl
    {
        /// <summary>
        /// The spinner's transforms are declared in XAML. This class adds no behaviour.
        /// </summary>
        public LicenseProgressControl()
        {
            InitializeComponent();
        }
    }
}
