/*
 * Handles application-wide events. An unhandled exception on the UI thread is shown to the user,
 * logged and marked handled so the app keeps running. When the Windows session ends, the main
 * window is closed if it allows it. At startup the UI thread and the default Language of WPF
 * elements are set to the invariant culture. Two plain list types are also declared here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace AlbeRex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Event Handlers
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            DorveTra.GUIHelpers.ACMMessageBox.Show(e.Exception.Message);
            DorveTra.Common.Logger.Log(e.Exception);

            // To prevent app from crashing  
            e.Handled = true;
        }

        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // The cast throws if the main window is not an DorveTra.MainWindow.
            DorveTra.MainWindow oMainWindow = (DorveTra.MainWindow)Current.MainWindow;
            // The window is closed only when it reports it can be, and the session end is
            // cancelled in either case.
            if (oMainWindow.CanMainWindowBeClosed == true)
                oMainWindow.Close();

            e.Cancel = true;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // update culture
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The culture must be set before the metadata override, because the language tag below
            // is read from CurrentCulture.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

            // Language/culture info
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
        #endregion
    }

    /// <summary>
    /// Empty subclasses that give generic lists a non-generic type name.
    /// </summary>
    public class StringCollection : List<string> { }
    public class IntCollection : List<int> { }
}
