namespace DorveTra.UserControls
{
    using DorveTra.GUIHelpers;
    using DorveTra.Common;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for OpenLicense.xaml
    /// </summary>
    public partial class OpenLicense : BasePopupWindow
    {
        #region Constructor / Destructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public OpenLicense()
        {
            InitializeComponent();
            const string fileName = "file:\\";

            // CodeBase is a URI, so the directory comes back as "file:\" followed by the local
            // path. The prefix must be stripped before File.Exists can find the licence file.
            string folderName = Path.GetDirectoryName(Assembly.GetExecutingAssembly()
                                                            .GetName()
                                                            .CodeBase);
            if (!String.IsNullOrEmpty(folderName) && folderName.StartsWith(fileName))
            {
                folderName = folderName.Substring(fileName.Length, folderName.Length - fileName.Length);
                folderName += "\\OpenSourceLicense.rtf";
            }

            // If the licence file is absent, the viewer stays empty and no error is raised.
            if (File.Exists(folderName))
            {
                // The range spans the whole document, so loading replaces any content set in the
                // XAML.
                var tr = new TextRange(rtxtEULA.Document.ContentStart, rtxtEULA.Document.ContentEnd);
                using (var fs = new FileStream(folderName, FileMode.Open, FileAccess.Read))
                {
                    tr.Load(fs, DataFormats.Rtf);
                }
            }
        }

        #endregion

        #region Click Event Handlers

        /// <summary>
        /// When the cancel button is clicked will close the service
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void OnCancelDialog(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Mouse EventHandlers

        /// <summary>
        /// When mouse hold will allow the user to drag to the new window form
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void BasePopupWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// When F1 is pressed, open the user's guide document. 
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void OpenLicense_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only F1 is marked handled; every other key still reaches the focused control.
            if (e.Key == Key.F1)
            {
                UIHelpers.launch_UserGuide();
                e.Handled = true;
            }
        }
         
        #endregion

    }
}
