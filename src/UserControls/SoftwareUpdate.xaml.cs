/*
 * Runs a two-phase update dialog on two background workers. When the window loads, the search
 * worker waits two seconds. Its completion handler, on the UI thread, shows OK and either offers
 * an update or shows a no-update message and hides Cancel. OK then either starts the upload
 * worker, whose completion closes the window, or closes at once. `areUpdateFilesAvailable` decides
 * both the message and what OK does.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using DorveTra.GUIHelpers;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for SoftwareUpdate.xaml
    /// </summary>
    public partial class SoftwareUpdate : BasePopupWindow
    {
        private const int SLEEP_HUNDRED = 100;
        private const int SLEEP_FIVE_HUNDRED = 500;
        private const int SLEEP_THOUSAND = 1000;
        private const int SLEEP_TWO_THOUSAND = 2000;
        private const int HEADER_MARGIN_THICKENSS = 54;

        /// <summary>
        /// Each worker's completion handler is the only code that touches controls after its work;
        /// the `DoWork` methods stay off the UI.
        /// </summary>
        private readonly BackgroundWorker searchFiles = new BackgroundWorker();
        private readonly BackgroundWorker uploadSoftware = new BackgroundWorker();
        /// <summary>
        /// False selects the no-update branch in both `searchFiles_RunWorkerCompleted` and
        /// `Ok_Click`.
        /// </summary>
        private bool areUpdateFilesAvailable = false;

        public SoftwareUpdate()
            : base("Update", "Software Update", 500, 230, false, false, Helpers.CancelButton | Helpers.OkButton, ResizeMode.NoResize, "Ok", "Cancel")
        {
            this.InitializeComponent();
            // The search starts on `Loaded` rather than in the constructor, so the window is
            // visible before the wait begins.
            Loaded += new RoutedEventHandler(SoftwareUpdate_Loaded);
            searchFiles.WorkerReportsProgress = true;
            searchFiles.DoWork += new DoWorkEventHandler(searchFiles_DoWork);
            searchFiles.RunWorkerCompleted += new RunWorkerCompletedEventHandler(searchFiles_RunWorkerCompleted);
            uploadSoftware.WorkerReportsProgress = true;
            uploadSoftware.DoWork += new DoWorkEventHandler(uploadSoftware_DoWork);
            uploadSoftware.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadSoftware_RunWorkerCompleted);
        }

        private void UploadSoftware()
        {
            blkHeader.Text = "Updating software... Please wait.";
            // Hiding OK stops a second click from calling `RunWorkerAsync` on the busy worker,
            // which would throw `InvalidOperationException`.
            btkOk.Visibility = Visibility.Hidden;
            uploadSoftware.RunWorkerAsync();
        }

        /// <summary>
        /// Raised on the UI thread that started the worker, so it can close the window directly.
        /// </summary>
        private void uploadSoftware_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on a pool thread: it reports 0 then 100 percent, so the whole upload phase takes
        /// about 1.5 seconds.
        /// </summary>
        private void uploadSoftware_DoWork(object sender, DoWorkEventArgs e)
        {
            uploadSoftware.ReportProgress(0);
            Thread.Sleep(SLEEP_THOUSAND);
            uploadSoftware.ReportProgress(SLEEP_HUNDRED);
            Thread.Sleep(SLEEP_FIVE_HUNDRED);
        }

        /// <summary>
        /// Runs on the UI thread after the two-second search, so it can change controls.
        /// </summary>
        private void searchFiles_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            btkOk.Visibility = Visibility.Visible;
            imgProcess.Visibility = Visibility.Collapsed;
            if (areUpdateFilesAvailable)
            {
                blkHeader.Text = "A new software is available for the selected monitor. Update this monitor with the new software?";
            }
            else
            {
                // The message is centred by setting `Width` to NaN, which means Auto, and pushing
                // it down 54 units.
                blkHeader.Margin = new Thickness(0, HEADER_MARGIN_THICKENSS, 0, 0);
                blkHeader.HorizontalAlignment = HorizontalAlignment.Center;
                blkHeader.Width = double.NaN;
                blkHeader.Text = "There is no new update data.";
                btkCancel.Visibility = Visibility.Collapsed;
            }
        }

        private void searchFiles_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(SLEEP_TWO_THOUSAND);
        }

        private void SoftwareUpdate_Loaded(object sender, RoutedEventArgs e)
        {
            searchFiles.RunWorkerAsync();
        }

        /// <summary>
        /// The same flag decides whether OK means "update" or merely "close".
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (areUpdateFilesAvailable)
                UploadSoftware();
            else
                Close();
        }


    }
}
