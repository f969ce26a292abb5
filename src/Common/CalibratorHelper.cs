/*
 * Tracks which USB calibrators are plugged in and drives their setup through a singleton native
 * wrapper. Each scan queries WMI for USB controller devices, looks for vendor/product ID
 * substrings in each entry's Dependent path, and ORs the matching CalibratorType bits into the
 * shared byte mask IsCalibratorMatch. A change to that mask raises StaticPropertyChanged and
 * closes any open selection dialog. SelectCalibDevice and AutoSelectCalibDevice rescan, initialize
 * the wrapper, pick a device (by dialog or by fixed priority) and then run CalibrateDevice, which
 * prompts, zero-calibrates and records per-type "init done" flags in LFDSettingsModel. USBRemoved
 * and GetCalibratorStatus compare the mask before and after a rescan to react to unplugged
 * devices.
 */
using DorveTra.GUIHelpers;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using ACMWorkflowCLIWrapper;

using CalibratorUtilityCLIWrapper;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Management;
using System.Threading;
using System.Windows;

namespace DorveTra.Common
{
    public class CalibratorHelper
    {
        /// <summary>
        /// Dialog built by the latest SelectCalibDevice call; it is static so the IsCalibratorMatch
        /// setter can close it when the attached set changes.
        /// </summary>
        private static MeasureOptionsScreen measureOpnScr = null;
        /// <summary>
        /// Bit mask of calibrator types found by the latest USB scan, one CalibratorType bit per
        /// type; it is written only through the IsCalibratorMatch setter so that every change
        /// raises notifications.
        /// </summary>
        private static byte m_byIsCalibratorMatch = 0;
        /// <summary>
        /// Snapshot of the mask that GetCalibratorStatus takes before rescanning and then compares
        /// with the new mask to find which types disappeared.
        /// </summary>
        private static int nIsCalibAttached = 1;
        private static bool isSelectCalibRemoved = false;
        /// <summary>
        /// Within this class, SelectCalibDevice sets it on success and GetCalibratorStatus resets
        /// it to DEV_NONE when that device is unplugged.
        /// </summary>
        public static int currentCalibrator = (int) CalibratorType.DEV_NONE;
        private const int NoDevice = 0;
        private const int EyeOneD3 = 2;
        private const int CA210 = 4;
        private const int Spyder = 8;
        private const int Spyder5Val = 129;
        private const int ColorMunki = 16;
        private const int EyeOnePro = 32;
        /// <summary>
        /// Display names listed in the selection dialog and mapped back by GetDevNum, so the dialog
        /// text and the switch cases must match exactly.
        /// </summary>
        private const string EyeOneD = "Eye-One D3";
        private const string CA = "CA Calibrator";
        private const string Spyder4 = "Spyder 4";
        private const string Spyder5 = "Spyder 5";
        private const string CMunki = "Colormunki";
        private const string EyeOneP = "Eyeone Pro";
        
        /// <summary>
        /// Maps a dialog display name back to its CalibratorType value; any other string, null
        /// included, falls to the default case and yields DEV_NONE.
        /// </summary>
        private static int GetDevNum(string str)
        {
            int devNum = (int) CalibratorType.DEV_NONE;
            switch(str)
            { 
                case EyeOneD:
                    devNum = (int)CalibratorType.DEV_EYE_ONE_D3;
                    break;
                case CA:
                    devNum = (int)CalibratorType.DEV_CA_210;
                    break;
                case Spyder4:
                    devNum = (int)CalibratorType.DEV_SPYDER4;
                    break;
                case Spyder5:
                    devNum = (int)CalibratorType.DEV_SPYDER5;
                    break;
                case CMunki:
                    devNum = (int)CalibratorType.DEV_COLOR_MUNKI;
                    break;
                case EyeOneP:
                    devNum = (int)CalibratorType.DEV_EYE_ONE_PRO;
                    break;
                default:
                    devNum = (int)CalibratorType.DEV_NONE;
                    break;
            }

            return devNum;
        }

        /// <summary>
        /// Reports whether a device type that has a persisted initialization flag is ready. The
        /// literals 4, 32 and 16 equal this class's CA210, EyeOnePro and ColorMunki constants and
        /// check the matching flag; any other number returns true, so types without a flag count as
        /// initialized.
        /// </summary>
        public static bool GetCalibratorIntializeStatus(int devType)
        {
            switch (devType)
            {
                case 4:
                    if (!LFDSettingsModel.Current.CACalibratorInitDone)
                        return false;
                    else
                        break;
                case 32:
                    if (!LFDSettingsModel.Current.I1ProCalibratorInitDone)
                        return false;
                    else
                        break;
                case 16:
                    if (!LFDSettingsModel.Current.ColorMunkiCalibratorInitDone)
                        return false;
                    else
                        break;
            }
            return true;
        }

        /// <summary>
        /// Interactive selection. It returns NoDevice when the wrapper fails to initialize. When
        /// calibration fails and the chosen type's init flag is still false, it uninitializes all
        /// calibrators and returns the cast CalibratorUpdateStatus_Failed; any other calibration
        /// failure returns NoDevice. On success it returns the chosen type and also stores it in
        /// CurrentCalibrator.
        /// </summary>
        public static int SelectCalibDevice()
        {
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper mdcSystemBase = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();            
            IsSelectCalibRemoved = false;            
            // Rescans first so IsCalibratorMatch reflects the current USB state before the wrapper
            // is initialized.
            UpdateAttachedCalibratorValue();
            int devType = NoDevice;

            // The wrapper is uninitialized only when none of the three flagged types is already
            // set up, so an initialized device keeps its state across reselection.
            if (LFDSettingsModel.Current.ColorMunkiCalibratorInitDone ||
                LFDSettingsModel.Current.I1ProCalibratorInitDone ||
                LFDSettingsModel.Current.CACalibratorInitDone)
            {
                // Dont do anything
            }
            else
            {
                mdcSystemBase.UnInitializeCalibrators();
            }

            if (!LFDSettingsModel.Current.ColorMunkiCalibratorInitDone)
            { 
                LFDSettingsModel.Current.ColorMunkiCalibratorInitDone = false;
            }

            if (!LFDSettingsModel.Current.I1ProCalibratorInitDone)
            {
                LFDSettingsModel.Current.I1ProCalibratorInitDone = false;
            }

            if (!LFDSettingsModel.Current.CACalibratorInitDone)
            {
                LFDSettingsModel.Current.CACalibratorInitDone = false;
            }

            // If the wrapper cannot initialize, the method returns NoDevice (0) before any dialog
            // appears.
            if (!mdcSystemBase.InitializeCalibrators())
                return devType;

            // A fresh dialog is built on every call and lists only the types the wrapper reports
            // as available, in this fixed order.
            measureOpnScr = new MeasureOptionsScreen();
            if (mdcSystemBase.IsDeviceAvailable((int) CalibratorType.DEV_EYE_ONE_D3))
            {
                measureOpnScr.AddCalibName(EyeOneD);
            }

            if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_CA_210))
            {
                measureOpnScr.AddCalibName(CA);
            }   
         
            if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_SPYDER4))
            {
                measureOpnScr.AddCalibName(Spyder4);
            }

            if(mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_SPYDER5))
            {
                measureOpnScr.AddCalibName(Spyder5);
            }
            
            if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_COLOR_MUNKI))
            {
                measureOpnScr.AddCalibName(CMunki);
            }  

            if(mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_EYE_ONE_PRO))
            {
                measureOpnScr.AddCalibName(EyeOneP);
            }

            // With nothing listed, Apply is disabled, but the dialog still opens modally below.
            if(measureOpnScr.GetCalibratorCount() < 1)
            {
                measureOpnScr.ApplyBtn.IsEnabled = false;
            }
            else
            {
                measureOpnScr.ShowCalibrator();
            }
            
            // Blocks until the dialog closes, whether the user closes it or the IsCalibratorMatch
            // setter does after a USB change.
            measureOpnScr.ShowDialog();

            string selectdCalibName = measureOpnScr.GetCurrentSelected();

            // Example: choosing EyeOneP maps to DEV_EYE_ONE_PRO. If the user then cancels the
            // sensor prompt, CalibrateDevice returns false and I1ProCalibratorInitDone is still
            // false, so every calibrator is uninitialized and the failure code is returned.
            devType = GetDevNum(selectdCalibName);
            if (!CalibrateDevice(mdcSystemBase, devType))
            {
                if (!GetCalibratorIntializeStatus(devType))
                {
                    mdcSystemBase.UnInitializeCalibrators();
                    return (int)CalibratorUpdateStatus.CalibratorUpdateStatus_Failed;
                }

                // Reached when calibration failed but the type's init flag is set or the type has
                // no flag; the caller then sees NoDevice instead of the failure code.
                devType = NoDevice;
            }

            CurrentCalibrator = devType;
            return devType;
        }

        /// <summary>
        /// Same flow and return values as SelectCalibDevice, but with no dialog, and
        /// CurrentCalibrator is left unchanged.
        /// </summary>
        public static int AutoSelectCalibDevice()
        {
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper mdcSystemBase = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();
            IsSelectCalibRemoved = false;            
            UpdateAttachedCalibratorValue();
            int devType = NoDevice;

            if (LFDSettingsModel.Current.ColorMunkiCalibratorInitDone ||
                LFDSettingsModel.Current.I1ProCalibratorInitDone ||
                LFDSettingsModel.Current.CACalibratorInitDone)
            {
                // Dont do anything
            }
            else
            {
                mdcSystemBase.UnInitializeCalibrators();
            }

            if (!LFDSettingsModel.Current.ColorMunkiCalibratorInitDone)
            {
                LFDSettingsModel.Current.ColorMunkiCalibratorInitDone = false;
            }

            if (!LFDSettingsModel.Current.I1ProCalibratorInitDone)
            {
                LFDSettingsModel.Current.I1ProCalibratorInitDone = false;
            }

            if (!LFDSettingsModel.Current.CACalibratorInitDone)
            {
                LFDSettingsModel.Current.CACalibratorInitDone = false;
            }

            if (!mdcSystemBase.InitializeCalibrators())
                return devType;

            // The else-if chain takes only the first available type in the order DEV_EYE_ONE_D3,
            // DEV_CA_210, DEV_SPYDER4, DEV_SPYDER5, DEV_COLOR_MUNKI, DEV_EYE_ONE_PRO, even when
            // several are attached. If none is available, devType stays NoDevice and is passed to
            // CalibrateDevice as is.
            if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_EYE_ONE_D3))
            {
                devType = GetDevNum(EyeOneD);
            }
            else if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_CA_210))
            {
                devType = GetDevNum(CA);
            }
            else if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_SPYDER4))
            {
                devType = GetDevNum(Spyder4);
            }
            else if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_SPYDER5))
            {
                devType = GetDevNum(Spyder5);
            }
            else if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_COLOR_MUNKI))
            {
                devType = GetDevNum(CMunki);
            }
            else if (mdcSystemBase.IsDeviceAvailable((int)CalibratorType.DEV_EYE_ONE_PRO))
            {
                devType = GetDevNum(EyeOneP);
            }

            if (!CalibrateDevice(mdcSystemBase, devType))
            {
                if (!GetCalibratorIntializeStatus(devType))
                {
                    mdcSystemBase.UnInitializeCalibrators();
                    return (int)CalibratorUpdateStatus.CalibratorUpdateStatus_Failed;
                }

                devType = NoDevice;
            }

            return devType;
        }

        /// <summary>
        /// Function returns true if any calibrator is available
        /// else returns false
        /// </summary>      
        public static bool IsCalibratorAvailable()
        {
            // Simulator mode counts as available without a USB scan.
            if (CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance().IsSimulatorModeOn())
                return true;
            
            // The rescan also updates IsCalibratorMatch, so this check can raise change
            // notifications and close the selection dialog; it then returns true when any
            // calibrator bit is set.
            UpdateAttachedCalibratorValue();
            if (IsCalibratorMatch != (byte)CalibratorType.DEV_NONE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Static change event for bindings to static properties; it is raised with
        /// typeof(CalibratorHelper) as sender, and in this class only for IsCalibratorMatch.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        public static byte IsCalibratorMatch
        {
            get { return m_byIsCalibratorMatch;  }
            // Assigning an equal value does nothing. A new value notifies listeners and then
            // queues, on the UI dispatcher, a close of the selection dialog if it is showing.
            // BeginInvoke makes the close asynchronous, so the setter does not wait for the UI
            // thread.
            private set
            {
                if (m_byIsCalibratorMatch != value)
                {
                    m_byIsCalibratorMatch = value;
                    OnStaticPropertyChanged("IsCalibratorMatch");

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (measureOpnScr != null && measureOpnScr.IsVisible)
                        {
                            measureOpnScr.Close();
                        }
                    }));
                }
            }
        }        

        private static void OnStaticPropertyChanged(string propertyName)
        {
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(typeof(CalibratorHelper), new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// GetCalibratorStatus sets it when the rescanned mask no longer shares a bit with the
        /// wrapper's current device type; both selection methods clear it first.
        /// </summary>
        public static bool IsSelectCalibRemoved
        {
            get { return isSelectCalibRemoved; }
            set { isSelectCalibRemoved = value; }
        }

        public static int CurrentCalibrator
        {
            get
            {
                return currentCalibrator;
            }
            set 
            {
                currentCalibrator = value;
            }
        }

        /// <summary>
        /// Scans USB and initializes each matched type in the wrapper. InitializeCalibrator runs
        /// once per matching WMI entry, so a type seen in several entries is initialized each time.
        /// Any exception sets the mask to DEV_NONE, even if some types were already initialized.
        /// </summary>
        public static void InitializeAttachedCalibrator()
        {
            byte validCalibType = (byte)CalibratorType.DEV_NONE;
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_USBControllerDevice");
                ManagementObjectCollection collection = searcher.Get();
                CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper mdcSystemBase = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();

                string strDependent = string.Empty;
                foreach (var device in collection)
                {
                    // Dependent holds the device path of the USB entry; each check below is a
                    // substring search for one VID/PID pair.
                    strDependent = ((string)device.GetPropertyValue("Dependent"));

                    if (strDependent.IndexOf("VID_0686&PID_1002") != -1)
                    {
                        mdcSystemBase.InitializeCalibrator((int)CalibratorType.DEV_CA_210);
                        validCalibType |= (byte)CalibratorType.DEV_CA_210;
                    }
                    if (strDependent.IndexOf("VID_085C&PID_0400") != -1)
                    {
                        mdcSystemBase.InitializeCalibrator((int)CalibratorType.DEV_SPYDER4);
                        validCalibType |= (byte)CalibratorType.DEV_SPYDER4;
                    }
                    if (strDependent.IndexOf("VID_085C&PID_0500") != -1)
                    {
                        mdcSystemBase.InitializeCalibrator((int)CalibratorType.DEV_SPYDER5);
                        validCalibType |= (byte)CalibratorType.DEV_SPYDER5;
                    }
                    if (strDependent.IndexOf("VID_0971&PID_2007") != -1)
                    {
                        mdcSystemBase.InitializeCalibrator((int)CalibratorType.DEV_COLOR_MUNKI);
                        validCalibType |= (byte)CalibratorType.DEV_COLOR_MUNKI;
                    }
                    if (strDependent.IndexOf("VID_0971&PID_2000") != -1)
                    {
                        mdcSystemBase.InitializeCalibrator((int)CalibratorType.DEV_EYE_ONE_PRO);
                        validCalibType |= (byte)CalibratorType.DEV_EYE_ONE_PRO;
                    }
                    // Three product IDs under the same vendor all map to DEV_EYE_ONE_D3.
                    if (strDependent.IndexOf("VID_0765&PID_5020") >= 0
                          || strDependent.IndexOf("VID_0765&PID_5520") >= 0
                          || strDependent.IndexOf("VID_0765&PID_5021") >= 0)
                    {
                        mdcSystemBase.InitializeCalibrator((int)CalibratorType.DEV_EYE_ONE_D3);
                        validCalibType |= (byte)CalibratorType.DEV_EYE_ONE_D3;
                    }
                }

                searcher.Dispose();
            }
            catch (Exception)
            {
                validCalibType = (byte)CalibratorType.DEV_NONE;
            }

            // Assigning through the property raises notification only if the mask differs from the
            // previous scan.
            IsCalibratorMatch = validCalibType;
        }

        /// <summary>
        /// Prunes types that were in the previous mask but are no longer seen. Only bits already
        /// set are checked, so a newly plugged calibrator is not added here, and the result is the
        /// surviving subset. Example: with an old mask of DEV_CA_210|DEV_SPYDER4 and only the
        /// DEV_SPYDER4 IDs still present, DEV_CA_210 is uninitialized and DEV_SPYDER4 is left
        /// alone.
        /// </summary>
        public static void UnInitializeDetachedCalibrator()
        {
            byte validCalibType = (byte)CalibratorType.DEV_NONE;
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_USBControllerDevice");
                ManagementObjectCollection collection = searcher.Get();
                CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper mdcSystemBase = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();
                string strDependent = string.Empty;

                foreach (var device in collection)
                {
                    strDependent = ((string)device.GetPropertyValue("Dependent"));

                    if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_CA_210))
                    {
                        if (strDependent.IndexOf("VID_0686&PID_1002") != -1)
                        {
                            validCalibType |= (byte)CalibratorType.DEV_CA_210;
                        }                        
                    }
                    if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER4))
                    {
                        if (strDependent.IndexOf("VID_085C&PID_0400") != -1)
                        {
                            validCalibType |= (byte)CalibratorType.DEV_SPYDER4;
                        }
                    }
                    if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER5))
                    {
                        if (strDependent.IndexOf("VID_085C&PID_0500") != -1)
                        {
                            validCalibType |= (byte)CalibratorType.DEV_SPYDER5;
                        }
                    }
                    if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_COLOR_MUNKI))
                    {
                        if (strDependent.IndexOf("VID_0971&PID_2007") != -1)
                        {
                            validCalibType |= (byte)CalibratorType.DEV_COLOR_MUNKI;
                        }
                    }
                    if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_PRO))
                    {
                        if (strDependent.IndexOf("VID_0971&PID_2000") != -1)
                        {
                            validCalibType |= (byte)CalibratorType.DEV_EYE_ONE_PRO;
                        }
                    }
                    if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_D3))
                    {
                        if (strDependent.IndexOf("VID_0765&PID_5020") >= 0
                               || strDependent.IndexOf("VID_0765&PID_5520") >= 0
                               || strDependent.IndexOf("VID_0765&PID_5021") >= 0)
                        {
                            validCalibType |= (byte)CalibratorType.DEV_EYE_ONE_D3;
                        }
                    }
                }

                // Uninitialization waits until the whole collection has been scanned, because a
                // type counts as absent only when no entry matched it.
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_CA_210) && !Convert.ToBoolean(validCalibType & (Byte)CalibratorType.DEV_CA_210))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_CA_210);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER4) && !Convert.ToBoolean(validCalibType & (Byte)CalibratorType.DEV_SPYDER4))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_SPYDER4);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER5) && !Convert.ToBoolean(validCalibType & (Byte)CalibratorType.DEV_SPYDER5))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_SPYDER5);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_COLOR_MUNKI) && !Convert.ToBoolean(validCalibType & (Byte)CalibratorType.DEV_COLOR_MUNKI))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_COLOR_MUNKI);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_PRO) && !Convert.ToBoolean(validCalibType & (Byte)CalibratorType.DEV_EYE_ONE_PRO))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_EYE_ONE_PRO);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_D3) && !Convert.ToBoolean(validCalibType & (Byte)CalibratorType.DEV_EYE_ONE_D3))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_EYE_ONE_D3);
                }

                searcher.Dispose();
            }
            catch (Exception)
            {
                // A failure anywhere clears the mask, even though some or none of the absent types
                // may have been uninitialized.
                validCalibType = (byte)CalibratorType.DEV_NONE;
            }

            IsCalibratorMatch = validCalibType;
        }

        /// <summary>
        /// Uninitializes every type in the mask, then clears the mask and all three init flags. An
        /// exception is logged and skips the remaining types, but the mask and flags are still
        /// cleared.
        /// </summary>
        public static void UnInitializeCalibrators()
        {
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper mdcSystemBase = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();
            try
            {
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_CA_210))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_CA_210);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER4))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_SPYDER4);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER5))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_SPYDER5);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_COLOR_MUNKI))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_COLOR_MUNKI);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_PRO))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_EYE_ONE_PRO);
                }
                if (Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_D3))
                {
                    mdcSystemBase.UnInitializeCalibrator((int)CalibratorType.DEV_EYE_ONE_D3);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            IsCalibratorMatch = 0;
            ResetCalibratorIntialization();
        }

        /// <summary>
        /// Recomputes the mask without touching the wrapper. Any WMI failure yields DEV_NONE, which
        /// reads as nothing attached.
        /// </summary>
        public static void UpdateAttachedCalibratorValue()
        {
            byte validCalibType = (byte)CalibratorType.DEV_NONE;
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_USBControllerDevice");
                ManagementObjectCollection collection = searcher.Get();
                string strDependent = string.Empty;

                foreach (var device in collection)
                {
                    strDependent = ((string)device.GetPropertyValue("Dependent"));

                    if (strDependent.IndexOf("VID_0686&PID_1002") != -1)
                    {
                        validCalibType |= (byte)CalibratorType.DEV_CA_210;
                    }
                    if (strDependent.IndexOf("VID_085C&PID_0400") != -1)
                    {
                        validCalibType |= (byte)CalibratorType.DEV_SPYDER4;
                    }
                    if (strDependent.IndexOf("VID_085C&PID_0500") != -1)
                    {
                        validCalibType |= (byte)CalibratorType.DEV_SPYDER5;
                    }
                    if (strDependent.IndexOf("VID_0971&PID_2007") != -1)
                    {
                        validCalibType |= (byte)CalibratorType.DEV_COLOR_MUNKI;;
                    }
                    if (strDependent.IndexOf("VID_0971&PID_2000") != -1)
                    {
                        validCalibType |= (byte)CalibratorType.DEV_EYE_ONE_PRO;;
                    }
                    if (strDependent.IndexOf("VID_0765&PID_5020") >= 0
                        || strDependent.IndexOf("VID_0765&PID_5520") >= 0
                        || strDependent.IndexOf("VID_0765&PID_5021") >= 0)
                    {
                        validCalibType |= (byte)CalibratorType.DEV_EYE_ONE_D3;
                    }
                }

                searcher.Dispose();
            }
            catch (Exception)
            {
                validCalibType = (byte)CalibratorType.DEV_NONE;
            }

            IsCalibratorMatch = validCalibType;
        }        

        public static void GetCalibratorStatus()
        {
            CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper mdcSystemBase = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper.GetInstance();
            // The snapshot is taken before the rescan; it is the only record of what was attached
            // before.
            nIsCalibAttached = IsCalibratorMatch;
            int devType = (int)CalibratorType.DEV_NONE;

            IsSelectCalibRemoved = false;
            UpdateAttachedCalibratorValue();           
            // Compares the fresh mask with the wrapper's current device type; no shared bit means
            // the selected device is gone.
            bool calibStatus = Convert.ToBoolean(IsCalibratorMatch & mdcSystemBase.GetCalibDeviceType());

            IsSelectCalibRemoved = !calibStatus;

            // Each block tests "set before and clear now". Later blocks overwrite devType, so when
            // several types vanish together the last one in this order wins, ending with
            // DEV_EYE_ONE_PRO. The UIHelpers flags are cleared for the types that have them.
            calibStatus = Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER4);
            calibStatus = !calibStatus;
            if (Convert.ToBoolean(nIsCalibAttached & (Byte)CalibratorType.DEV_SPYDER4) && calibStatus)
            {
                devType = (int)CalibratorType.DEV_SPYDER4;
            }

            calibStatus = Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_SPYDER5);
            calibStatus = !calibStatus;
            if (Convert.ToBoolean(nIsCalibAttached & (Byte)CalibratorType.DEV_SPYDER5) && calibStatus)
            {
                devType = (int)CalibratorType.DEV_SPYDER5;
            }

            calibStatus = Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_COLOR_MUNKI);
            calibStatus = !calibStatus;
            if (Convert.ToBoolean(nIsCalibAttached & (Byte)CalibratorType.DEV_COLOR_MUNKI) && calibStatus)
            {
                devType = (int)CalibratorType.DEV_COLOR_MUNKI;
                UIHelpers.bIsColorMunkiCalibratorIntialize = false;
            }

            calibStatus = Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_D3);
            calibStatus = !calibStatus;
            if (Convert.ToBoolean(nIsCalibAttached & (Byte)CalibratorType.DEV_EYE_ONE_D3) && calibStatus)
            {
                devType = (int)CalibratorType.DEV_EYE_ONE_D3;
            }

            calibStatus = Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_CA_210);
            calibStatus = !calibStatus;
            if (Convert.ToBoolean(nIsCalibAttached & (Byte)CalibratorType.DEV_CA_210) && calibStatus)
            {
                devType = (int)CalibratorType.DEV_CA_210;
                UIHelpers.bIsCACalibratorIntialize = false;
            }

            calibStatus = Convert.ToBoolean(IsCalibratorMatch & (Byte)CalibratorType.DEV_EYE_ONE_PRO);
            calibStatus = !calibStatus;
            if (Convert.ToBoolean(nIsCalibAttached & (Byte)CalibratorType.DEV_EYE_ONE_PRO) && calibStatus)
            {
                devType = (int)CalibratorType.DEV_EYE_ONE_PRO;
                UIHelpers.bIsI1ProCalibratorIntialize = false;
            }              

            // The comparison is numeric: removing bits without adding any always lowers the value,
            // for example old 6 to new 2. The wrapper is then told which device went. If that was
            // the selected device, the workflow is marked disconnected, and CurrentCalibrator is
            // cleared when it equals devType.
            if (nIsCalibAttached > IsCalibratorMatch)
            {
                mdcSystemBase.RemoveSelectedDevice(devType, IsSelectCalibRemoved);
                if(IsSelectCalibRemoved)
                {
                    ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance().SetCalibratorDisconnected(true);
                    if(devType == CurrentCalibrator)
                    { 
                        CurrentCalibrator = (int) CalibratorType.DEV_NONE;
                    }
                }
                // The snapshot is refreshed only in this branch.
                nIsCalibAttached = IsCalibratorMatch;
            }
        }        

        /// <summary>
        /// Clearing the flags makes the next CalibrateDevice call prompt and zero-calibrate
        /// DEV_EYE_ONE_PRO and DEV_COLOR_MUNKI again, and makes the selection methods uninitialize
        /// the wrapper first.
        /// </summary>
        public static void ResetCalibratorIntialization()
        {
            LFDSettingsModel.Current.ColorMunkiCalibratorInitDone = false;
            LFDSettingsModel.Current.I1ProCalibratorInitDone = false;
            LFDSettingsModel.Current.CACalibratorInitDone = false;
        }

        /// <summary>
        /// Prepares a chosen device and returns whether it is ready. DEV_CA_210 needs no device
        /// call and always succeeds. DEV_EYE_ONE_PRO and DEV_COLOR_MUNKI return true at once if
        /// their flag is set; otherwise they ask the user to position the device, zero-calibrate,
        /// and record the outcome in both the settings flag and the UIHelpers flag. Other types
        /// only zero-calibrate and record nothing.
        /// </summary>
        private static bool CalibrateDevice(CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper _mdcSystemBase, int devType)
        {
            // No selection returns false without any message.
            if (devType == (int)CalibratorType.DEV_NONE)
            {
                return false;
            }

            bool calibStatus = false;
            bool isInitCancelled = false;
            switch (devType)
            {
                case (int)CalibratorType.DEV_CA_210:
                    calibStatus = true;
                    LFDSettingsModel.Current.CACalibratorInitDone = true;
                    UIHelpers.bIsCACalibratorIntialize = true;
                    break;

                case (int)CalibratorType.DEV_EYE_ONE_PRO:
                    if(LFDSettingsModel.Current.I1ProCalibratorInitDone)
                    {
                        UIHelpers.bIsI1ProCalibratorIntialize = true;
                        return true;
                    }

                    ACMMessageBoxResult calibRes = ACMMessageBox.Show(
                                                    String.Format(CultureInfo.CurrentCulture, "Please close the sensor of the device."));
                    // Any result other than OK counts as cancelling; break skips calibration, and
                    // the cancellation message below ends the call.
                    if (calibRes != ACMMessageBoxResult.OK)
                    {
                        isInitCancelled = true;
                        break;
                    }

                    // The wait cursor covers the blocking ZeroCalibration call and is restored on
                    // every path of this case.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    if (_mdcSystemBase.ZeroCalibration(devType))
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        ACMMessageBox.Show(
                                                    String.Format(CultureInfo.CurrentCulture, "EyeOnePro calibration is done."));
                        ACMMessageBox.Show(
                                                    String.Format(CultureInfo.CurrentCulture, "Please place the calibrator on the Monitor"));

                        calibStatus = true;
                        LFDSettingsModel.Current.I1ProCalibratorInitDone = true;
                        UIHelpers.bIsI1ProCalibratorIntialize = true;
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        ACMMessageBox.Show(
                                               String.Format(CultureInfo.CurrentCulture, "Calibration is unsuccessfull."));
                        // After this specific message, the generic failure message at the end also
                        // appears, so the user sees both.
                        LFDSettingsModel.Current.I1ProCalibratorInitDone = false;
                        UIHelpers.bIsI1ProCalibratorIntialize = false;
                    }
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    break;

                case (int)CalibratorType.DEV_COLOR_MUNKI:
                    if(LFDSettingsModel.Current.ColorMunkiCalibratorInitDone)
                    {
                        UIHelpers.bIsColorMunkiCalibratorIntialize = true;                        
                        return true;
                    }

                    calibRes = ACMMessageBox.Show(
                                                   String.Format(CultureInfo.CurrentCulture, "Please place the device to position C."));
                    if (calibRes != ACMMessageBoxResult.OK)
                    {
                        isInitCancelled = true;
                        break;
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    if (_mdcSystemBase.ZeroCalibration(devType))
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        ACMMessageBox.Show(
                                                    String.Format(CultureInfo.CurrentCulture, "Colormunki calibration is done."));
                        ACMMessageBox.Show(
                                                    String.Format(CultureInfo.CurrentCulture, "Please place the device to position D."));

                        calibStatus = true;
                        LFDSettingsModel.Current.ColorMunkiCalibratorInitDone = true;
                        UIHelpers.bIsColorMunkiCalibratorIntialize = true;
                    }
                    else
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        ACMMessageBox.Show(
                                               String.Format(CultureInfo.CurrentCulture, "Calibration is unsuccessfull."));
                        LFDSettingsModel.Current.ColorMunkiCalibratorInitDone = false;
                        UIHelpers.bIsColorMunkiCalibratorIntialize = false;
                    }
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    break;

                // DEV_SPYDER4, DEV_SPYDER5, DEV_EYE_ONE_D3 and any other type are zero-calibrated
                // with no prompt and no flag.
                default:
                    if (_mdcSystemBase.ZeroCalibration(devType))
                    {
                        calibStatus = true;
                    }

                    break;
            }

            // Checked before calibStatus so that a cancel shows only the cancellation message.
            if(isInitCancelled)
            {
                ACMMessageBox.Show("Calibration initialization cancelled by user. Please re-initialize Calibrator if you wish to calibrate monitor.");
                return false;
            }

            if (!calibStatus)
            {
                ACMMessageBox.Show(
                                        String.Format(CultureInfo.CurrentCulture, "Failed to Initialize Calibrator device. Please check and Try Again."));
            }

            return calibStatus;
        }

        /// <summary>
        /// Unlike the rest of the state, this is an instance flag; it is set while USBRemoved runs
        /// so USBAdded skips its rescan meanwhile, and volatile makes each read see the latest
        /// write across threads.
        /// </summary>
        private volatile bool bDeInitializing = false;
        public void USBAdded(object sender, EventArgs e)
        {
            if (bDeInitializing)
                return;

            UpdateAttachedCalibratorValue();
        }

        /// <summary>
        /// Any USB removal clears all three init flags, then diffs the attached set through
        /// GetCalibratorStatus.
        /// </summary>
        public void USBRemoved(object sender, EventArgs e)
        {
            bDeInitializing = true;
            ResetCalibratorIntialization();
            GetCalibratorStatus();           
            bDeInitializing = false;
        }
    }
}
