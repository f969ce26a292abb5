/*
 * Topmost progress window that closes on its Cancel button, Esc or Alt+F4. Every close, including
 * one made by code, runs the Closing handler. That handler calls OnCancelling first, then shuts
 * the application down if UIHelpers.IsCheckForUpdate is set, and finally passes args to
 * UpdateCompleted.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for DownloadProgress.xaml
    /// </summary>
    public partial class DownloadProgress : Window
    {
        /// <summary>
        /// Handed to UpdateCompleted as it stands, so it is null unless it was set before closing.
        /// </summary>
        public AsyncCompletedEventArgs args { get; set; }
        private Action onCancelling;
        
        public Action OnCancelling
        {
            get { return onCancelling; }
            set { onCancelling = value; }
        }

        private Action<AsyncCompletedEventArgs> updateCompleted;

        public Action<AsyncCompletedEventArgs> UpdateCompleted
        {
            get { return updateCompleted; }
            set { updateCompleted = value; }
        }

        public DownloadProgress()
        {
            InitializeComponent();
            this.PreviewKeyDown += HandleEsc;
            Topmost = true;            
            Closing += DownloadProgress_Closing; 
        }

        void DownloadProgress_Closing(object sender, CancelEventArgs e)
        {
            if (OnCancelling != null) OnCancelling();
            OnProgressBarClosing();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4))
            {
                this.Close(); // Force call close event if user cancel
            }
        }

        private void OnProgressBarClosing()
        {
            if (Common.UIHelpers.IsCheckForUpdate)
                Application.Current.Shutdown();
            // UpdateCompleted still runs after Shutdown is requested, because nothing here returns
            // early.
            if (UpdateCompleted != null) UpdateCompleted(args);
        }
    }
}
