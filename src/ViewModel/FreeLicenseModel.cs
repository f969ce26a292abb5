/*
 * View model for a license activation window with two paths. One sends the typed key and contact
 * details to UIHelpers.ActivateFreeLicense. The other validates a chosen .key file against the
 * typed key. Each path runs its call on its own BackgroundWorker while a modal progress dialog
 * blocks the UI thread, and a shared completion handler closes that dialog. When ShowDialog
 * returns, operationResultError decides the outcome: an empty string means success. The outcome
 * sets UIHelpers.IsLicenseValid and may close the window. SetActiveView must be called before
 * either command runs, because activeWin owns the dialogs and is the window that gets closed.
 */
using ACMApplicationUpdater.Model;
using DorveTra.Common;
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace DorveTra.ViewModel
{
    public class FreeLicenseModel : ViewModelBase
    {
        /// <summary>
        /// Owner for the progress dialog and message boxes, and the window closed on success; null
        /// until SetActiveView is called.
        /// </summary>
        Window activeWin;
        /// <summary>
        /// Shared by both paths; the completion handler closes it and resets it to null.
        /// </summary>
        LicenseProgressDlg progressDLg = null;
        readonly BackgroundWorker _readLicenseActiveBackgroundWorker = new BackgroundWorker();
        readonly BackgroundWorker _freeLicenseActiveBackgroundWorker = new BackgroundWorker();

        string licenseKey1 = string.Empty;
        string licenseKey2 = string.Empty;
        string licenseKey3 = string.Empty;
        string licenseKey4 = string.Empty;
        string hardwareKey = string.Empty;
        string companyName = string.Empty;
        string division = string.Empty;
        string address = string.Empty;
        string phoneNumber = string.Empty;
        string emailAddress = string.Empty;
        bool agreedTerms = false;

        /// <summary>
        /// Wires both commands and fills HardwareKey once, at construction.
        /// </summary>
        public FreeLicenseModel()
        {
            OnFreeLicenseActivateButton = new RelayCommand(OnFreeLicenseActivateClick);
            OnReadActivateButton = new RelayCommand(OnReadLicenseActivateClick);
            HardwareKey = UIHelpers.getPCMACAdress();
        }

        public void SetActiveView(Window activeW)
        {
            activeWin = activeW;
        }

        public string FreeLicenseKeyPart1
        {
            get { return licenseKey1; }
            set
            {
                licenseKey1 = value;
                OnPropertyChanged("FreeLicenseKeyPart1");
            }
        }

        public string FreeLicenseKeyPart2
        {
            get { return licenseKey2; }
            set
            {
                licenseKey2 = value;
                OnPropertyChanged("FreeLicenseKeyPart2");
            }
        }

        public string FreeLicenseKeyPart3
        {
            get { return licenseKey3; }
            set
            {
                licenseKey3 = value;
                OnPropertyChanged("FreeLicenseKeyPart3");
            }
        }

        public string FreeLicenseKeyPart4
        {
            get { return licenseKey4; }
            set
            {
                licenseKey4 = value;
                OnPropertyChanged("FreeLicenseKeyPart4");
            }
        }

        public string HardwareKey
        {
            get { return hardwareKey; }
            set
            {
                hardwareKey = value;
                OnPropertyChanged("HardwareKey");
            }
        }

        public string CompanyName
        {
            get { return companyName; }
            set
            {
                companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        public string Division
        {
            get { return division; }
            set
            {
                division = value;
                OnPropertyChanged("Division");
            }
        }

        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }

        public string EmailAddress
        {
            get { return emailAddress; }
            set
            {
                emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        public bool AgreedTerms
        {
            get { return agreedTerms; }
            set
            {
                agreedTerms = value;
                OnPropertyChanged("AgreedTerms");
            }
        }


        private void OnFreeLicenseActivateClick()
        {
            // Without agreement the click returns silently, with no message.
            if (agreedTerms == false)
                return;

            // EmailAddress is not required here, although it is passed on to the activation call.
            if (string.IsNullOrEmpty(companyName) || string.IsNullOrEmpty(Division) || string.IsNullOrEmpty(address) || string.IsNullOrEmpty(phoneNumber))
            {
                ACMMessageBox.Show(activeWin, "You must fill in all of the fields.", "Error", ACMMessageBoxType.OK, true, true);
                return;
            }

            try
            {
                // Cleared so that an error from an earlier attempt cannot be reported for this
                // one.
                operationResultError = String.Empty;

                // Removing the handlers before adding them keeps exactly one of each on the reused
                // worker; otherwise a second click would run DoWork twice.
                _freeLicenseActiveBackgroundWorker.DoWork -= _freeActivationLicenseKey_BackgroundWorker;
                _freeLicenseActiveBackgroundWorker.RunWorkerCompleted -= _operation_WorkerCompleted;
                _freeLicenseActiveBackgroundWorker.DoWork += _freeActivationLicenseKey_BackgroundWorker;
                _freeLicenseActiveBackgroundWorker.RunWorkerCompleted += _operation_WorkerCompleted;
                // RunWorkerCompleted is posted back to this UI thread, which is busy in this
                // method, so it is only handled inside ShowDialog's loop, after progressDLg has
                // been assigned.
                _freeLicenseActiveBackgroundWorker.RunWorkerAsync();

                progressDLg = new LicenseProgressDlg();
                progressDLg.Owner = activeWin;
                // Blocks until the completion handler closes the dialog, so the worker's result is
                // already stored when the next line reads it.
                progressDLg.ShowDialog();

                // Any value other than an empty string counts as a failure, including null, which
                // gives an empty error code.
                if (operationResultError != string.Empty)
                {
                    string strMsg = string.Format(CultureInfo.CurrentCulture, "Activation failed.\nPlease verify that your License Key is correct.\nError Code: {0}", operationResultError);
                    ACMMessageBox.Show(activeWin, strMsg, "Error", ACMMessageBoxType.OK, true, true);
                    UIHelpers.IsLicenseValid = false;
                }
                else
                {
                    UIHelpers.IsLicenseValid = true;
                    activeWin.Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only; the user sees no message and IsLicenseValid is left
                // unchanged.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Written by the worker thread and read by the UI thread only after the progress dialog
        /// has closed.
        /// </summary>
        string operationResultError { get; set; }

        public ICommand OnCancelClicked { get; set; }
        public ICommand OnFreeLicenseActivateButton { get; set; }
        public ICommand OnReadActivateButton { get; set; }

        private void OnReadLicenseActivateClick()
        {
            operationResultError = String.Empty;

            // Only .key files are offered; if the dialog is cancelled or no file name is returned,
            // nothing runs.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Read Activation Key";
            dlg.Filter = "Activation Key file (*.key) |*.key";

            bool? result = dlg.ShowDialog();
            if (result == true && !string.IsNullOrEmpty(dlg.FileName))
            {
                // Same reattach pattern as the free path, so repeated reads do not stack handlers.
                _readLicenseActiveBackgroundWorker.DoWork -= _readActivationLicenseKey_BackgroundWorker;
                _readLicenseActiveBackgroundWorker.RunWorkerCompleted -= _operation_WorkerCompleted;
                _readLicenseActiveBackgroundWorker.DoWork += _readActivationLicenseKey_BackgroundWorker;
                _readLicenseActiveBackgroundWorker.RunWorkerCompleted += _operation_WorkerCompleted;

                string filePath = dlg.FileName;

                // The path travels to the worker as the argument and is read back from e.Argument.
                _readLicenseActiveBackgroundWorker.RunWorkerAsync(filePath);

                progressDLg = new LicenseProgressDlg();
                progressDLg.Owner = activeWin;
                progressDLg.ShowDialog();

                if (operationResultError != string.Empty)
                {
                    string strMsg = string.Format(CultureInfo.CurrentCulture, "Activation failed.\nPlease verify that your License Key is correct.\nError Code: {0}", operationResultError);
                    ACMMessageBox.Show(activeWin, strMsg, "Error", ACMMessageBoxType.OK, true, true);
                    UIHelpers.IsLicenseValid = false;
                }
                else
                {
                    // Unlike the free path, success closes the window first and then lets the
                    // user's choice set validity: Start sets it true, any other button sets it
                    // false.
                    activeWin.Close();
                    ACMMessageBoxResult result1 = ACMMessageBox.Show("Activation has been completed.", "Activation", ACMMessageBoxType.StartClose, true);
                    if (result1 == ACMMessageBoxResult.Start)
                    {
                        UIHelpers.IsLicenseValid = true;
                    }
                    else
                    {
                        UIHelpers.IsLicenseValid = false;
                    }
                }
            }
        }

        private void _readActivationLicenseKey_BackgroundWorker(object sender, DoWorkEventArgs e)
        {
            string activationFilePath = (string)e.Argument;

            // The four parts are joined with hyphens, for example "AB12", "CD34", "EF56" and
            // "GH78" become "AB12-CD34-EF56-GH78". The properties are read on the worker thread.
            string _licenseKey = FreeLicenseKeyPart1 + "-" + FreeLicenseKeyPart2 + "-" + FreeLicenseKeyPart3 + "-" + FreeLicenseKeyPart4;
            operationResultError = UIHelpers.ValidateFreeLicense(activationFilePath, _licenseKey);
        }

        private void _operation_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The check skips the close if the dialog has already been closed and cleared.
            if (progressDLg != null)
            {
                progressDLg.Close();
                progressDLg = null;
            }
        }

        private void _freeActivationLicenseKey_BackgroundWorker(object sender, DoWorkEventArgs e)
        {
            string _licenseKey = FreeLicenseKeyPart1 + "-" + FreeLicenseKeyPart2 + "-" + FreeLicenseKeyPart3 + "-" + FreeLicenseKeyPart4;
            // Runs on the worker thread and reads the key parts and contact fields as they stood
            // when the click started the worker.
            operationResultError = UIHelpers.ActivateFreeLicense(_licenseKey, companyName, this.Division, this.address, this.phoneNumber, this.EmailAddress);
        }
    }
}
