/*
 * A popup with Start and Close buttons that reports which one was pressed. The constructor fills
 * the text box and caption, subscribes the caller's handler to ButtonClick and puts focus on
 * Start. Either button then passes ACMMessageBoxResult.Start or Close to that handler and closes
 * the window only after the handler returns. Later Message values reach the text box through the
 * property's change callback.
 */
using DorveTra.Common;
using DorveTra.GUIHelpers;
using System.Windows;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for StartCloseMessageBox.xaml
    /// </summary>
    public partial class StartCloseMessageBox : BasePopupWindow
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(OKCancelMessageBox), new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(OnMessagePropertyChangeCallback)));

        public event ACMMessageBox.MessageBoxButtonClicked ButtonClick;

        public StartCloseMessageBox(string message, string caption,
            ACMMessageBox.MessageBoxButtonClicked onStartCloseButtonClick)
        {
            this.InitializeComponent();
            this.Message = message;
            // SetMessage is also called directly, because WPF runs the change callback only when
            // the new value differs from the current one.
            this.SetMessage(message);
            this.ButtonClick += onStartCloseButtonClick;
            this.Title = caption;
            startButton.Focus();
        }

        public string Message
        {
            get { return (string)this.GetValue(MessageProperty); }
            set { this.SetValue(MessageProperty, value); }
        }

        private static void OnMessagePropertyChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StartCloseMessageBox startCloseMsgBox = d as StartCloseMessageBox;
            if (startCloseMsgBox != null)
            {
                startCloseMsgBox.SetMessage((string)e.NewValue);
            }
        }

        private void SetMessage(string message)
        {
            // Null or empty text is ignored, so the box keeps what it showed before.
            if (!string.IsNullOrEmpty(message)) this.messageTextBox.Text = message;
        }

        private void StartClick(object sender, RoutedEventArgs e)
        {
            // The null check covers a box built with a null handler, where += leaves the event
            // with no subscribers.
            if (ButtonClick != null) this.ButtonClick(ACMMessageBoxResult.Start);
            this.Close();
        }
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            if (ButtonClick != null) this.ButtonClick(ACMMessageBoxResult.Close);
            this.Close();
        }
    }
}
