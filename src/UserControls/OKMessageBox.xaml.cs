using System.Windows;
using DorveTra.GUIHelpers;
using static DorveTra.GUIHelpers.ACMMessageBox;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for OKMessageBox.xaml
    /// </summary>
    public partial class OKMessageBox : BasePopupWindow
    {
        public event MessageBoxButtonClicked ButtonClick;
        /// <summary>
        /// The change callback copies the text into messageTextBox only when it is not null or
        /// empty, so an empty value leaves the earlier text shown.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message",
           typeof(string), typeof(OKMessageBox),
          new UIPropertyMetadata(string.Empty, OnMessagePropertyChangeCallback));

        /// <summary>
        /// With the default constructor the message is empty and the title is "Alert".
        /// </summary>
        public OKMessageBox()
        {
            InitializeComponent();
            Message = string.Empty;
            ButtonClick += null;
            Title = "Alert";
            //To make sure that return key will trigger click, hence focus is set as default control
            okButton.Focus();
        }

        /// <summary>
        /// Constructor to create Window with an OK button and the given size
        /// </summary>
        public OKMessageBox(double height, double width, string message, string caption, MessageBoxButtonClicked onOkCancelButtonClick)
        {
            InitializeComponent();
            Message = message;
            Height = height;
            Width = width;
            ButtonClick += onOkCancelButtonClick;
            Title = caption;
            //To make sure that return key will trigger click, hence focus is set as default control
            okButton.Focus();
        }
        /// <summary>
        /// Constructor to create Window with an OK button
        /// </summary>
        public OKMessageBox(string message, string caption, MessageBoxButtonClicked onOkCancelButtonClick)
        {
            InitializeComponent();
            Message = message;
            ButtonClick += onOkCancelButtonClick;
            Title = caption;
            //To make sure that return key will trigger click, hence focus is set as default control
            okButton.Focus();
        }
        /// <summary>
        /// Constructor to create Window with an OK button and an owner window
        /// </summary>
        public OKMessageBox(Window owner, double left, double top, string message, string caption, MessageBoxButtonClicked onOkCancelButtonClick) :
            this(message, caption, onOkCancelButtonClick)
        {
            // Owner is set after the chained constructor has set the message, handler and title.
            Owner = owner;
        }
        
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        private static void OnMessagePropertyChangeCallback(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            OKMessageBox _OKMessageBox = d as OKMessageBox;
            if (_OKMessageBox != null)
            {
                _OKMessageBox.SetMessage((string)e.NewValue);
            }
        }
        private void SetMessage(string message)
        {
            if (!string.IsNullOrEmpty(message)) messageTextBox.Text = message;
        }
        private void OKClicked(object sender, RoutedEventArgs e)
        {
            // The handler runs before Close, while the window is still open. With no handler the
            // box just closes.
            if (ButtonClick != null) ButtonClick(Common.ACMMessageBoxResult.OK);
            Close();
        }

    }
}
