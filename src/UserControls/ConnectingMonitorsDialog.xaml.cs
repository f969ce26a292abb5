using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DorveTra.GUIHelpers;
using System.Globalization;
#pragma warning disable 1591

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for ConnectingMonitorsDialog.xaml
    /// </summary>
    public partial class ConnectingMonitorsDialog : BasePopupWindow
    {
        public delegate void Cancelled();

        private const int TWO = 2;
        public event Cancelled OnCancelled;

        public ConnectingMonitorsDialog()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
            this.Closing += new CancelEventHandler(ConnectingMonitorsDialog_Closing);
            // ActualWidth and ActualHeight are still 0 before layout, so this first position is
            // only provisional. Loaded centers again once the size is known. For example, with
            // main Left 100 and Width 800, this gives Left 500; after load, a 300-wide window
            // moves to 350.
            this.Left = Application.Current.MainWindow.Left + (Application.Current.MainWindow.Width - this.ActualWidth) / TWO;
            this.Top = Application.Current.MainWindow.Top + (Application.Current.MainWindow.Height - this.ActualHeight) / TWO;
        }

        private void ConnectingMonitorsDialog_Closing(object sender, CancelEventArgs e)
        {
            // Every close request is refused while this handler is attached and turned into a
            // cancellation instead. btnCancel is disabled at once, so OnCancelled is raised at
            // most once.
            e.Cancel = true;
            if (btnCancel.IsEnabled)
            {
                btnCancel.IsEnabled = false;
                txtStatus.Text = "Cancelling...";
                if (OnCancelled != null)
                    OnCancelled();
            }
        }

        /// <summary>
        /// Set the total number of times this bar will be incremented after the complete operation
        /// </summary>
        /// <param name="steps">Number of times the bar will be incremented after the complete operation</param>
        public void SetTotalProgressBarSteps(int steps)
        {
            // Call this before any increment, because the percentage is Value divided by this
            // Maximum.
            barPercentCompleted.Maximum = steps;
        }

        /// <summary>
        /// Increment the progress bar after every successful operation
        /// </summary>
        /// <param name="increment">Number of times to increment the bar. Mostly required for broadcast scenario</param>
        public void IncrementProgressBar(int increment)
        {
            // Invoke lets workers report progress from any thread and blocks them until the UI has
            // updated. Example: Maximum 8 and Value 3 show "38%". RangeBase keeps Value within
            // Maximum, so the label stops at 100%.
            this.Dispatcher.Invoke((Action)(() =>
            {
                barPercentCompleted.Value += increment;
                double val = barPercentCompleted.Value;
                double max = barPercentCompleted.Maximum;
                double percentage = (val * 100) / max;
                lblPercentCompleted.Content = percentage.ToString("0", CultureInfo.CurrentCulture) + "%";
            }));
        }

        /// <summary>
        /// Final step, has to be called when all the operations have completed
        /// </summary>
        public void CloseWindow()
        {
            // The handler is detached first; otherwise this Close would be refused as well.
            this.Closing -= new CancelEventHandler(ConnectingMonitorsDialog_Closing);
            this.Close();
        }

        private void BasePopupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Left = Application.Current.MainWindow.Left + (Application.Current.MainWindow.Width - this.ActualWidth) / TWO;
            this.Top = Application.Current.MainWindow.Top + (Application.Current.MainWindow.Height - this.ActualHeight) / TWO;
        }
    }
}
