namespace DorveTra.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using DorveTra.GUIHelpers;
    using DorveTra.Common;

    public partial class OKCancelMessageBox : BasePopupWindow
    {
        /// <summary>
        /// Gets or sets message.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
                "Message", typeof(string), typeof(OKCancelMessageBox), new UIPropertyMetadata(string.Empty, OnMessagePropertyChangeCallback));

        /// <summary>
        /// Initializes the message box and subscribes the given handler to the button click event.
        /// </summary>
        public OKCancelMessageBox(string message, string caption, ACMMessageBox.MessageBoxButtonClicked onOkCancelButtonClick)
        {
            this.InitializeComponent();
            // Setting Message goes through the dependency property callback, which fills the text
            // box only when the message is not null or empty.
            this.Message = message;

            //// The caller is notified of the clicked button through this event.
            this.ButtonClick += onOkCancelButtonClick;

            this.Title = caption;
            // OK gets focus first so that Enter confirms by default.
            this.okButton.Focus();
        }

        #region Dependency Property OnChange Methods
        /// <summary>
        /// Gets or sets message.
        /// </summary>
        public string Message
        {
            get
            {
                return (string)this.GetValue(MessageProperty);
            }

            set
            {
                this.SetValue(MessageProperty, value);
            }
        }

        /// <summary>
        /// Do initialization when the "Message" dependency is set by user.
        /// </summary>
        /// <param name="d">
        /// Dependency Object owning this callback
        /// </param>
        /// <param name="e">
        /// Event Args
        /// </param>
        private static void OnMessagePropertyChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the owning dialog comes from d. Any other type is
            // ignored.
            var dlg = d as OKCancelMessageBox;

            if (dlg != null)
            {
                dlg.SetMessage((string)e.NewValue);
            }
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        private void SetMessage(string message)
        {
            /// Only a non-empty message replaces the current text.
            if (!string.IsNullOrEmpty(message))
            {
                this.messageTextBox.Text = message;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Defines the behavior when OK button is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OKClick(object sender, RoutedEventArgs e)
        {
            // The caller learns the result before Close runs, so the handler still sees the open
            // window.
            if (this.ButtonClick != null)
            {
                this.ButtonClick(ACMMessageBoxResult.OK);
            }

            // The window closes whether or not any handler is subscribed.
            this.Close();
        }

        /// <summary>
        /// Defines the behavior when the cancel button is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            if (this.ButtonClick != null)
            {
                this.ButtonClick(ACMMessageBoxResult.Cancel);
            }

            this.Close();
        }
        #endregion

        public event ACMMessageBox.MessageBoxButtonClicked ButtonClick;
    }
}
