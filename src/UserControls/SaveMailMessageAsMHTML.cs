using System;
using System.IO;
using System.Net.Mail;
using System.Threading;
using DorveTra.Common;

namespace DorveTra.UserControls
{
    /// <summary>
	/// MailMessage save as .mht file (mime format) usage:
	/// 		MailMessage mailMessage = ...;
	/// 		SaveMailMessageAsMHTML.Save(mailMessage, @"C:\app\temp\example.mht");
    /// </summary>
    public class SaveMailMessageAsMHTML
    {
        /// <summary>
        /// Event set from OnCreateFile when the eml file is created.
        /// </summary>
        private readonly EventWaitHandle eventWaitHandleEvent = null;

        /// <summary>
        /// Temp file name created from internally used SmtpClient class.
        /// </summary>
        private string strTempFileNameFromSmtpClient = null;

        /// <summary>
        /// SaveMailMessageAsMHTML constructor.
        /// </summary>
        private SaveMailMessageAsMHTML()
        {
            // Manual reset keeps the handle signalled once set, so the wait after Send returns at
            // once if the file appeared before waiting began.
            eventWaitHandleEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        /// <summary>
        /// Save MailMessage as MHTML file static method.
        /// </summary>
        /// <param name="mailMessage">Instance of MailMessage type.</param>
        /// <param name="strFileName">MHTML file name.</param>
        /// <returns>True if success.</returns>
        public static bool Save(MailMessage mailMessage, string strFileName)
        {
            var saveMailMessageAsMHTML = new SaveMailMessageAsMHTML();
            return saveMailMessageAsMHTML.SaveMail(mailMessage, strFileName);
        }

        /// <summary>
        /// FileSystemWatcher event handler to set eventWaitHandleEvent event.
        /// </summary>
        /// <param name="source">Source object.</param>
        /// <param name="fileSystemEventArgs">File system event args.</param>
        private void OnCreateFile(object source, FileSystemEventArgs fileSystemEventArgs)
        {
            // The path is stored before Set so the waiting thread reads it once it wakes.
            strTempFileNameFromSmtpClient = fileSystemEventArgs.FullPath;
            eventWaitHandleEvent.Set();
        }

        /// <summary>
        /// Save as MHTML method.
        /// </summary>
        /// <param name="mailMessage">MailMessage instance.</param>
        /// <param name="strFileName">MHTML file name.</param>
        /// <returns>True if success.</returns>
        private bool SaveMail(MailMessage mailMessage, string strFileName)
        {
            // FileSystemWatcher set ot watch the eml file creation.
            var fileSystemWatcher = new FileSystemWatcher(Path.GetTempPath(), "*.eml") { NotifyFilter = NotifyFilters.FileName };
            // The handler is attached and enabled before Send, so the .eml creation cannot be
            // missed.
            fileSystemWatcher.Created += OnCreateFile;

            try
            {
                // Enable raising events.
                fileSystemWatcher.EnableRaisingEvents = true;

                // Send using SmtpClient.
                using (var smtpClient = new SmtpClient("dummyHostName"))
                {
                    // With a pickup directory the message is only written to disk and the host
                    // name is never contacted.
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;

                    // Local directory that stores outgoing email messages.
                    smtpClient.PickupDirectoryLocation = Path.GetTempPath();

                    // Composed mailMessage save as file in local directory.
                    smtpClient.Send(mailMessage);
                }

                // Wait for eml file is created by SmtpClient. Timeout 5 second.
                eventWaitHandleEvent.WaitOne(5000);

                // Disable raising events.
                fileSystemWatcher.EnableRaisingEvents = false;

                // No file created by SmtpClient.
                if (string.IsNullOrEmpty(strTempFileNameFromSmtpClient))
                {
                    // No .eml was seen within the 5 second wait, so nothing is moved and the
                    // caller gets false.
                    return false;
                }

                // Copy created file from PickupDirectoryLocation to MHTML file name.
                if (File.Exists(strFileName))
                {
                    // File.Move throws if the target exists, so any older file is removed first.
                    File.Delete(strFileName);
                }

                File.Move(strTempFileNameFromSmtpClient, strFileName);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);                
                throw ex;
            }
            finally
            {
                if (null != fileSystemWatcher)
                {
                    fileSystemWatcher.EnableRaisingEvents = false;
                }

                // The watcher is disposed on every path, including the early false return and
                // exceptions.
                fileSystemWatcher.Dispose();
            }

            return true;
        }
    }
}
