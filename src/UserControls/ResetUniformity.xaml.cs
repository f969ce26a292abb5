/*
 * Hosts the reset-uniformity view, with a `ResetUniformityView` built around this control as its
 * data context.
 */
using System.Windows.Controls;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ResetUniformity.xaml
    /// </summary>
    public partial class ResetUniformity : UserControl
    {
        #region private members

        private readonly ResetUniformityView resetUnifomrityView;

        #endregion

        #region public part
        public ResetUniformity()
        {
            this.InitializeComponent();
            // `InitializeComponent` runs first, so the control handed to the view model already
            // has its XAML content loaded.
            this.resetUnifomrityView = new ResetUniformityView(this);
            this.DataContext = this.resetUnifomrityView;
        }

        #endregion

    }
}
