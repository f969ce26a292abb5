using DorveTra.Common;
using DorveTra.GUIHelpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for YesNoCancelMessageBox.xaml
    /// </summary>
    public partial class YesNoCancelMessageBox : BasePopupWindow
    {
        /// <summary>
        /// this is dependency property, 
        /// if this text changes we need to keep newly assigned text.
        /// if empty this message property and assign message text with newly assigned value.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message",
                     typeof(string),
                     typeof(YesNoCancelMessageBox),
                     new UIPropertyMetadata(String.Empty, OnMessagePropertyChangeCallback));

        /// <summary>
        /// This event will fire button cleck event
        /// and buttons "Yes", "No" or "Cancel" interaction determines
        /// the further execution
        /// </summary>
        private ACMMessageBox.MessageBoxButtonClicked OnButtonClick;

        /// <summary>
        /// Yes/No/Cancel prompt. The callback gets the clicked result just before the window
        /// closes.
        /// </summary>
        public YesNoCancelMessageBox(string message, string caption, ACMMessageBox.MessageBoxButtonClicked onOkCancelButtonClick)
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the property callback writes into
            // messageTextBox. An empty message equals the default, so no callback fires and the
            // text stays blank.
            Message = message;
            this.ButtonClick += onOkCancelButtonClick;
            this.Title = caption;
            this.yesButton.Focus();
        }

        /// <summary>
        /// converts buttonclick functions to a property as a property
        /// accessor, this is addition function hooks for the buttons, helps making 
        /// these events diversible
        /// </summary>
        public event ACMMessageBox.MessageBoxButtonClicked ButtonClick
        {
            add
            {
                ACMMessageBox.MessageBoxButtonClicked onOkCancelButtonClickAlreadySubscribed, onOkCancelButtonClickWillBeSubscribed;
                // Delegates are immutable, so Combine builds a new list. The loop retries until no
                // other thread replaced the field between the read and the swap. Adding null
                // leaves the list unchanged.
                do
                {
                    onOkCancelButtonClickAlreadySubscribed = this.OnButtonClick;
                    onOkCancelButtonClickWillBeSubscribed = (ACMMessageBox.MessageBoxButtonClicked)Delegate.Combine(onOkCancelButtonClickAlreadySubscribed, value);
                    //try to change the stored function to the subscribed one from various threads
                } while (System.Threading.Interlocked.CompareExchange(ref OnButtonClick, onOkCancelButtonClickWillBeSubscribed, onOkCancelButtonClickAlreadySubscribed) != onOkCancelButtonClickAlreadySubscribed);
            }
            remove
            {
                ACMMessageBox.MessageBoxButtonClicked onOkCancelButtonClickAlreadySubscribed, onOkCancelButtonClickWillBeUnSubscribed;
                // Same retry loop as add. Removing a handler that is not subscribed leaves the
                // list unchanged.
                do
                {
                    onOkCancelButtonClickAlreadySubscribed = this.OnButtonClick;
                    onOkCancelButtonClickWillBeUnSubscribed = (ACMMessageBox.MessageBoxButtonClicked)Delegate.Remove(onOkCancelButtonClickAlreadySubscribed, value);
                    //try to change the stored function to the subscribed one from various threads
                } while (System.Threading.Interlocked.CompareExchange(ref OnButtonClick, onOkCancelButtonClickWillBeUnSubscribed, onOkCancelButtonClickAlreadySubscribed) != onOkCancelButtonClickAlreadySubscribed);
            }
        }

        /// <summary>
        /// sets the message to the property, and used in XAML
        /// this element is how we leverage data to XAML bindings
        /// need to convert the text into public property to bind to
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        /// <summary>
        /// when dependency property changes  we need to takecare when and where is changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnMessagePropertyChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Guards the cast in case the callback runs for a different DependencyObject.
            if (d as YesNoCancelMessageBox != null)
            {
                ((YesNoCancelMessageBox)d).SetMessage((string)e.NewValue);
            }
        }

        /// <summary>
        /// set message from dependency property to the geneerated property,
        /// so that it helps us to use XAML to connect more easily the resources
        /// and render inside the custom dialog
        /// </summary>
        /// <param name="message">the message to be shown</param>
        private void SetMessage(string message)
        {
            // Null or empty text leaves the previous message in place, so the message cannot be
            // cleared through this property.
            if (!string.IsNullOrEmpty(message))
                this.messageTextBox.Text = message;
        }

        /// <summary>
        /// on yes click, we try to fire event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesClick(object sender, RoutedEventArgs e)
        {
            // The handler runs while the window is still open. If it throws, Close is not reached.
            if (this.OnButtonClick != null) this.OnButtonClick(ACMMessageBoxResult.Yes);

            this.Close();
        }
        /// <summary>
        /// same as YES click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoClick(object sender, RoutedEventArgs e)
        {
            if (this.OnButtonClick != null) this.OnButtonClick(ACMMessageBoxResult.No);
            this.Close();
        }

        /// <summary>
        /// same as YES click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // Cancel is reported as its own result, separate from No.
            if (this.OnButtonClick != null) this.OnButtonClick(ACMMessageBoxResult.Cancel);
            this.Close();
        }
    }
}
