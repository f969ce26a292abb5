using DorveTra.Common;
using DorveTra.GUIHelpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for YesNoMessageBox.xaml
    /// </summary>
    public partial class YesNoMessageBox : BasePopupWindow
    {
        /// <summary>
        /// this is dependency property, 
        /// if this text changes we need to keep newly assigned text.
        /// if empty this message property and assign message text with newly assigned value.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message",
                     typeof(string),
                     typeof(YesNoMessageBox),
                     new UIPropertyMetadata(String.Empty, OnMessagePropertyChangeCallback));

        /// <summary>
        /// This event will fire button cleck event
        /// and buttons "Yes" or " No " interaction determines
        /// the further execution
        /// </summary>
        private ACMMessageBox.MessageBoxButtonClicked OnButtonClick;

        /// <summary>
        /// simple message box with optional event 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        public YesNoMessageBox(string message, string caption,
                                ACMMessageBox.MessageBoxButtonClicked onOkCancelButtonClick = null)
        {
            // The handler is optional. With null, no subscriber is added, and each button only
            // closes the window.
            InitializeComponent();
            Message = message;
            this.ButtonClick += onOkCancelButtonClick;
            this.Title = caption;
            // Yes gets the initial focus.
            this.yesButton.Focus();
        }

        /// <summary>
        /// message box placed at the given position relative to its owner
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="onOkCancelButtonClick"></param>
        public YesNoMessageBox(Window owner, double left, double top, string message, string caption, ACMMessageBox.MessageBoxButtonClicked onOkCancelButtonClick) : this(message, caption, onOkCancelButtonClick)
        {
            // Left and Top are applied on Loaded and only when an owner is set. With a null owner
            // the given position is ignored.
            this.Loaded += (s, e) =>
            {
                if (this.Owner != null)
                {
                    this.Left = left;
                    this.Top = top;
                }
            };
            // The owner is assigned after the Loaded handler is attached. It is read when Loaded
            // fires, not here.
            this.Owner = owner;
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
                // Delegates are immutable, so Combine builds a new list. CompareExchange retries
                // until no other thread swapped the field in between. Adding null leaves the list
                // unchanged.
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
                // Same retry loop as add. Removing a handler that was never added leaves the list
                // unchanged.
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
            if (d as YesNoMessageBox != null)
            {
                ((YesNoMessageBox)d).SetMessage((string)e.NewValue);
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
            // Null or empty text keeps the previous message shown.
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
            // The handler runs before Close. If it throws, the window stays open.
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
    }
}
