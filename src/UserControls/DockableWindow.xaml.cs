/*
 * Floating window that can be dragged by its grid and collapsed or restored. Collapsing closes it
 * and leaves a restore button at the bottom right of the main window's UIContainer. That button,
 * or the window's own restore button, calls MatrixControl.Restore on the main window. Alt+F4 and
 * Alt+Space are suppressed, so the keyboard cannot close the window or open its system menu.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DorveTra.Common;
using DorveTra.ViewModel;

namespace DorveTra.UserControls
{
    /// <summary>
    /// Interaction logic for DockableWindow.xaml
    /// </summary>
    public partial class DockableWindow : Window
    {
        private const int BUTTON_SIZE_MARGIN = 25;
        public DockableWindow()
        {
            InitializeComponent();

        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

            // A new button is created on each collapse; the margin of 25 keeps it off the right
            // and bottom edges of cell 0,0.
            Button maxButton = new Button();
            maxButton.Style = ((Style)Application.Current.Resources["RestoreButtonStyle"]);
            maxButton.Margin = new Thickness(0, 0, BUTTON_SIZE_MARGIN, BUTTON_SIZE_MARGIN);
            MainWindow parentWindow = (MainWindow)Application.Current.MainWindow;
            parentWindow.UIContainer.Children.Add(maxButton);
            maxButton.Click += new RoutedEventHandler(MaximizeButton_Click);
            Grid.SetRow(maxButton, 0); Grid.SetColumn(maxButton, 0);
            maxButton.VerticalAlignment = VerticalAlignment.Bottom;
            maxButton.HorizontalAlignment = HorizontalAlignment.Right;
        }

        /// <summary>
        /// The button is hidden, not removed, so it stays among UIContainer's children.
        /// </summary>
        void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MatrixControl.Restore();
            ((Button)sender).Visibility = Visibility.Hidden;

            sender = null;
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MatrixControl.Restore();
            this.Close();
        }

        #region Events

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging runs only while the left button is held, and DragMove returns when it is
            // released.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
                e.Handled = true;
            else if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Space)
            {
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }

        #endregion
    }
}
