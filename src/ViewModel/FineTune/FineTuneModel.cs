/*
 * Holds fine-tune calibration state for one selected display. Each adjustable value (RGB gains,
 * RGB offsets, contrast, brightness, backlight) has a live property that raises PropertyChanged
 * and a silent Prev copy that holds the last loaded or backed-up value. The public loaders first
 * resolve the single selected, connected monitor with GetSelectedMonitor. They then pass the
 * device read to that monitor's FineTuneObj, whose type-specific override fills both copies.
 * BackUpData and RestorePrevData move values between the copies, and in percentage mode each load
 * ends by re-syncing the main window's FineTuneControl sliders.
 */
namespace DorveTra.ViewModel.FineTune
{
    using System;
    using System.Globalization;
    using System.Windows;
    using DorveTra.Common;
    using DorveTra.GUIHelpers;
    using DorveTra.ViewModel.Monitors;
    using ACMWorkflowCLIWrapper;

    /// <summary>
    /// Base for the per-device fine-tune types. It supplies the shared properties and public
    /// loaders, and the two virtual loaders below are empty here.
    /// </summary>
    public class FineTuneModel : ViewModelBase
    {
        private bool isRemoveAdjButtonEnabled = false;

        public bool IsRemoveAdjButtonEnabled
        {
            get
            {
                return this.isRemoveAdjButtonEnabled;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                // The other boolean flags behave the same way.
                this.isRemoveAdjButtonEnabled = value;
                this.OnPropertyChanged("IsRemoveAdjButtonEnabled");
            }
        }

        private bool isSourceEnabled = false;

        public bool IsSourceEnabled
        {
            get
            {
                return this.isSourceEnabled;
            }
            set
            {
                this.isSourceEnabled = value;
                this.OnPropertyChanged("IsSourceEnabled");
            }
        }

        private bool isHDMIBlackLevelChecked = false;

        public bool IsHDMIBlackLevelChecked
        {
            get
            {
                return this.isHDMIBlackLevelChecked;
            }
            set
            {
                this.isHDMIBlackLevelChecked = value;
                this.OnPropertyChanged("IsHDMIBlackLevelChecked");
            }
        }

        private bool isHDMIBlackLevelEnabled = false;

        public bool IsHDMIBlackLevelEnabled
        {
            get
            {
                return this.isHDMIBlackLevelEnabled;
            }
            set
            {
                this.isHDMIBlackLevelEnabled = value;
                this.OnPropertyChanged("IsHDMIBlackLevelEnabled");
            }
        }

        private bool isCheckFineRGBLink = false;
        /// <summary>
        /// Gets or sets the value which shows RGB link.
        /// </summary>
        public bool IsCheckFineRGBLink
        {
            get
            {
                return this.isCheckFineRGBLink;
            }
            set
            {
                this.isCheckFineRGBLink = value;
                // Setting the flag also drives IsRGBLineShown. True makes the link line Visible,
                // and false makes it Hidden, which in WPF keeps its layout space.
                if (this.isCheckFineRGBLink)
                {
                    this.IsRGBLineShown = Visibility.Visible;
                }
                else
                {
                    this.IsRGBLineShown = Visibility.Hidden;
                }

                // The flag's own notification fires after IsRGBLineShown has already raised its
                // change.
                this.OnPropertyChanged("IsCheckFineRGBLink");
            }
        }

        private bool isCheckFineRGBOffsetLink = false;
        /// <summary>
        /// Gets or sets the value which shows RGB Offset link.
        /// </summary>
        public bool IsCheckFineRGBOffsetLink
        {
            get
            {
                return this.isCheckFineRGBOffsetLink;
            }
            set
            {
                this.isCheckFineRGBOffsetLink = value;
                // Same coupling as IsCheckFineRGBLink, but it drives IsRGBOffsetLineShown.
                if (this.isCheckFineRGBOffsetLink)
                {
                    this.IsRGBOffsetLineShown = Visibility.Visible;
                }
                else
                {
                    this.IsRGBOffsetLineShown = Visibility.Hidden;
                }

                this.OnPropertyChanged("IsCheckFineRGBOffsetLink");
            }
        }

        /// <summary>
        /// Starts Hidden to match the false default of isCheckFineRGBLink. isRGBOffsetLineShown
        /// does the same for its flag.
        /// </summary>
        private Visibility isRGBLineShown = Visibility.Hidden;

        public Visibility IsRGBLineShown
        {
            get
            {
                return this.isRGBLineShown;
            }
            set
            {
                this.isRGBLineShown = value;
                this.OnPropertyChanged("IsRGBLineShown");
            }
        }

        private Visibility isRGBOffsetLineShown = Visibility.Hidden;

        public Visibility IsRGBOffsetLineShown
        {
            get
            {
                return this.isRGBOffsetLineShown;
            }
            set
            {
                this.isRGBOffsetLineShown = value;
                this.OnPropertyChanged("IsRGBOffsetLineShown");
            }
        }

        /// <summary>
        /// Defaults to Value. When it is Percentage, the loaders below also reconfigure and update
        /// the percentage sliders after reading.
        /// </summary>
        private Common.FineTuneMeasurementBy _ftMeasurementBy = FineTuneMeasurementBy.Value;
        /// <summary>
        /// Gets or sets the measurement property of Fine Tune.
        /// </summary>
        public FineTuneMeasurementBy FTMeasurementBy
        {
            get
            {
                return this._ftMeasurementBy;
            }
            set
            {
                this._ftMeasurementBy = value;
                this.OnPropertyChanged("FTMeasurementBy");
            }
        }

        private bool _enableFineTuneTab = false;
        /// <summary>
        /// Gets or sets the value which shows Fine Tune Tab enabled or not.
        /// </summary>
        public bool EnableFineTuneTab
        {
            get
            {
                return this._enableFineTuneTab;
            }
            set
            {
                // Unlike the flags above, it notifies only on an actual change.
                if (this._enableFineTuneTab != value)
                {
                    this._enableFineTuneTab = value;
                    this.OnPropertyChanged("EnableFineTuneTab");
                }
            }
        }

        /// <summary>
        /// Each Prev field is the snapshot that RestorePrevData returns to. Its setter stores the
        /// value without raising PropertyChanged. The device loaders write it before copying it to
        /// the live property.
        /// </summary>
        private double _rGainPrev;
        public double RGainPrev
        {
            get
            {
                return this._rGainPrev;
            }
            set
            {
                this._rGainPrev = value;
            }
        }

        private double _rGain;
        public double RGain
        {
            get
            {
                return this._rGain;
            }
            set
            {
                // Uses an exact double comparison, so a notification fires only when the value
                // differs and reloading identical device values produces no UI update. Every live
                // value property in this class follows this pattern.
                if (this._rGain != value)
                {
                    this._rGain = value;
                    this.OnPropertyChanged("RGain");
                }
            }
        }

        private double _gGainPrev;
        public double GGainPrev
        {
            get
            {
                return this._gGainPrev;
            }
            set
            {
                this._gGainPrev = value;
            }
        }

        private double _gGain;
        public double GGain
        {
            get
            {
                return this._gGain;
            }
            set
            {
                if (this._gGain != value)
                {
                    this._gGain = value;
                    this.OnPropertyChanged("GGain");
                }
            }
        }

        private double _bGainPrev;
        public double BGainPrev
        {
            get
            {
                return this._bGainPrev;
            }
            set
            {
                this._bGainPrev = value;
            }
        }

        private double _bGain;
        public double BGain
        {
            get
            {
                return this._bGain;
            }
            set
            {
                if (this._bGain != value)
                {
                    this._bGain = value;
                    this.OnPropertyChanged("BGain");
                }
            }
        }

        private double _backlightPrev;
        public double BacklightPrev
        {
            get
            {
                return this._backlightPrev;
            }
            set
            {
                this._backlightPrev = value;
            }
        }

        private double _backlight;
        public double Backlight
        {
            get
            {
                return this._backlight;
            }
            set
            {
                if (this._backlight != value)
                {
                    this._backlight = value;
                    this.OnPropertyChanged("Backlight");
                }
            }
        }

        private double _contrastPrev;
        public double ContrastPrev
        {
            get
            {
                return this._contrastPrev;
            }
            set
            {
                this._contrastPrev = value;
            }
        }

        private double _contrast;
        public double Contrast
        {
            get
            {
                return this._contrast;
            }
            set
            {
                if (this._contrast != value)
                {
                    this._contrast = value;
                    this.OnPropertyChanged("Contrast");
                }
            }
        }

        /// <summary>
        /// ACMFineTune's loaders never write Brightness or the offsets. For ACM monitors only the
        /// reset-calibration path below sets them.
        /// </summary>
        private double _brightnessPrev;
        public double BrightnessPrev
        {
            get
            {
                return this._brightnessPrev;
            }
            set
            {
                this._brightnessPrev = value;
            }
        }

        private double _brightness;
        public double Brightness
        {
            get
            {
                return this._brightness;
            }
            set
            {
                if (this._brightness != value)
                {
                    this._brightness = value;
                    this.OnPropertyChanged("Brightness");
                }
            }
        }

        private double _rOffsetPrev;
        public double ROffsetPrev
        {
            get
            {
                return this._rOffsetPrev;
            }
            set
            {
                this._rOffsetPrev = value;
            }
        }

        private double _rOffset;
        public double ROffset
        {
            get
            {
                return this._rOffset;
            }
            set
            {
                if (this._rOffset != value)
                {
                    this._rOffset = value;
                    this.OnPropertyChanged("ROffset");
                }
            }
        }

        private double _gOffsetPrev;
        public double GOffsetPrev
        {
            get
            {
                return this._gOffsetPrev;
            }
            set
            {
                this._gOffsetPrev = value;
            }
        }

        private double _gOffset;
        public double GOffset
        {
            get
            {
                return this._gOffset;
            }
            set
            {
                if (this._gOffset != value)
                {
                    this._gOffset = value;
                    this.OnPropertyChanged("GOffset");
                }
            }
        }

        private double _bOffsetPrev;
        public double BOffsetPrev
        {
            get
            {
                return this._bOffsetPrev;
            }
            set
            {
                this._bOffsetPrev = value;
            }
        }

        private double _bOffset;
        public double BOffset
        {
            get
            {
                return this._bOffset;
            }
            set
            {
                if (this._bOffset != value)
                {
                    this._bOffset = value;
                    this.OnPropertyChanged("BOffset");
                }
            }
        }

        /// <summary>
        /// Not part of backup, restore or any load in this class. It starts at 0.
        /// </summary>
        private double grayLevel = 0f;
        public double GrayLevel
        {
            get
            {
                return this.grayLevel;
            }
            set
            {
                if (this.grayLevel != value)
                {
                    this.grayLevel = value;
                    this.OnPropertyChanged("GrayLevel");
                }
            }
        }

        /// <summary>
        /// Scans LFDSettingsModel.Current.MonitorCollection for exactly one selected, connected
        /// monitor and returns true with it in monitorSelected only in that case. It returns false
        /// in three cases: nothing is selected; a selected monitor is NotConnected (the scan stops
        /// there); or a second connected selection turns up, which also shows a message.
        /// monitorSelected is assigned as soon as the first match is found, so it can be non-null
        /// on a false result. The callers here check the return value first.
        /// </summary>
        public static bool GetSelectedMonitor(ref MonitorInfoModel monitorSelected)
        {
            LFDSettingsModel model = LFDSettingsModel.Current;
            bool retVal = false;
            foreach (MonitorInfoModel monitor in model.MonitorCollection)
            {
                // Checked before the match test, so a disconnected selection found later overrides
                // an earlier hit. For example, selected A connected and then selected B
                // NotConnected gives false, even though monitorSelected already holds A.
                if (monitor.MonitorStatus == Status.NotConnected && monitor.IsMonitorSelected)
                {
                    retVal = false;
                    break;
                }

                if (monitor.IsMonitorSelected &&
                    monitor.MonitorStatus != Status.NotConnected)
                {
                    // The first connected selection is kept. Reaching a second one turns the
                    // result into false instead of choosing between them.
                    if (!retVal)
                    {
                        retVal = true;
                        monitorSelected = monitor;
                    }
                    else
                    {
                        // Reaching a second connected selection shows this message as a side
                        // effect of what is otherwise a lookup.
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Please select only one Monitor at a time for Fine Tune Calibration"));
                        retVal = false;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Pushes every saved Prev value back through the live property setters, so the UI is
        /// notified for each value that actually changes. GrayLevel is not included.
        /// </summary>
        public void RestorePrevData()
        {
            RGain = this._rGainPrev;
            GGain = this._gGainPrev;
            BGain = this._bGainPrev;
            ROffset = this._rOffsetPrev;
            GOffset = this._gOffsetPrev;
            BOffset = this._bOffsetPrev;
            Contrast = this._contrastPrev;
            Brightness = this._brightnessPrev;
            Backlight = this._backlightPrev;
        }

        /// <summary>
        /// The reverse of RestorePrevData: it copies the live fields into the Prev fields directly,
        /// bypassing the setters, so no notifications are raised. The reset-calibration loader
        /// calls it so that a later restore returns to the reset values.
        /// </summary>
        public void BackUpData()
        {
            this._rGainPrev = this._rGain;
            this._gGainPrev = this._gGain;
            this._bGainPrev = this._bGain;
            this._rOffsetPrev = this._rOffset;
            this._gOffsetPrev = this._gOffset;
            this._bOffsetPrev = this._bOffset;
            this._contrastPrev = this._contrast;
            this._brightnessPrev = this._brightness;
            this._backlightPrev = this._backlight;
        }

        /// <summary>
        /// Empty in the base. The shown device subclasses override it to read current calibration
        /// for a video-wall index into both value copies.
        /// </summary>
        public virtual void GetLFDFineTuneData(int videoWallIndex)
        {
        }

        /// <summary>
        /// Empty in the base. Overrides read previous calibration and use offsetData to choose
        /// which group of values they refresh.
        /// </summary>
        public virtual void GetPreviousLFDFineTuneData(int videoWallIndex, bool offsetData)
        {
        }

        /// <summary>
        /// Public entry for reading previous calibration. It resolves the single selected monitor
        /// and forwards to its FineTuneObj override with that monitor's VideoWallDataIndex. Unlike
        /// GetLFDFineTuneData, it makes no connection check and catches no exceptions.
        /// </summary>
        public void GetPreviousLFDFineTuneData(bool offsetData)
        {
            MonitorInfoModel monitorSelected = null;
            bool retVal = false;
            retVal = GetSelectedMonitor(ref monitorSelected);
            if (retVal && monitorSelected != null)
            {
                monitorSelected.FineTuneObj.GetPreviousLFDFineTuneData(monitorSelected.VideoWallDataIndex, offsetData);
                // In percentage mode the sliders are reconfigured first and then updated with the
                // same offsetData flag that chose which group was reloaded.
                if (this._ftMeasurementBy == Common.FineTuneMeasurementBy.Percentage)
                {
                    // The cast gives null when the application's main window is not of type
                    // MainWindow, and the slider refresh is then skipped.
                    MainWindow window = Application.Current.MainWindow as MainWindow;
                    if (window != null)
                    {
                        window.FineTuneControl.SetSlidersForPercentage();
                        window.FineTuneControl.UpdateSliderForPercentageAfterRemoveAdjustment(offsetData);
                    }
                }
            }
        }

        /// <summary>
        /// Loads current calibration for the selected monitor. It enables the fine-tune tab, then
        /// asks the wrapper whether the monitor at its VideoWallDataIndex is connected. Only if it
        /// is does the type-specific override on the monitor's FineTuneObj run.
        /// </summary>
        public void GetLFDFineTuneData()
        {
            try
            {
                WorkflowCLIWrapper wfManager = WorkflowCLIWrapper.GetInstance();
                MonitorInfoModel monitorSelected = null;
                bool retVal = false;
                retVal = GetSelectedMonitor(ref monitorSelected);
                if (retVal && monitorSelected != null)
                {
                    // The tab is enabled as soon as one monitor is resolved, before the connection
                    // check, so it stays enabled even when that check fails.
                    this.EnableFineTuneTab = true;

                    // When the check fails, three things happen. This instance's live values
                    // revert to its own Prev snapshot, not the FineTuneObj's. The user is warned.
                    // The monitor is marked NotConnected, so a later GetSelectedMonitor call
                    // returns false while it stays selected.
                    if (!wfManager.GetStatusMonitorConnected(monitorSelected.VideoWallDataIndex))
                    {
                        this.RestorePrevData();
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, " Please verify the LFD {0} again", monitorSelected.MonitorID), Common.StringConstants.MSGBOX_WARNING_TXT);
                        monitorSelected.MonitorStatus = Status.NotConnected;
                    }
                    else
                    {
                        // The read goes to the monitor's own FineTuneObj, which may be a different
                        // instance from this one. Its type decides which conversion is applied.
                        monitorSelected.FineTuneObj.GetLFDFineTuneData(monitorSelected.VideoWallDataIndex);
                    }

                    // The slider refresh runs on both the connected and the disconnected paths.
                    if (this._ftMeasurementBy == Common.FineTuneMeasurementBy.Percentage)
                    {
                        MainWindow window = Application.Current.MainWindow as MainWindow;
                        if (window != null)
                        {
                            window.FineTuneControl.SetSlidersForPercentage();
                            window.FineTuneControl.UpdateSliderForPercentage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and the caller gets no sign of failure.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Reads the reset calibration of the selected monitor straight into this instance, not
        /// into FineTuneObj. The wrapper call and the value conversion are chosen by monitor kind,
        /// and each branch then calls BackUpData so the Prev snapshot equals the reset values.
        /// Exceptions are logged and swallowed.
        /// </summary>
        public void GetLFDFineTuneDataForResetCalibration()
        {
            try
            {
                WorkflowCLIWrapper wfManager = WorkflowCLIWrapper.GetInstance();
                MonitorInfoModel monitorSelected = null;
                bool retVal = false;
                retVal = GetSelectedMonitor(ref monitorSelected);
                // Stays false on the disconnected path, which keeps the percentage slider refresh
                // at the end from running.
                bool retValueResetData = false;
                if (retVal && monitorSelected != null)
                {
                    this.EnableFineTuneTab = true;
                    if (!wfManager.GetStatusMonitorConnected(monitorSelected.VideoWallDataIndex))
                    {
                        ACMMessageBox.Show(string.Format(CultureInfo.CurrentCulture, " Please verify the LFD {0} again", monitorSelected.MonitorID), Common.StringConstants.MSGBOX_WARNING_TXT);
                        monitorSelected.MonitorStatus = Status.NotConnected;
                    }
                    else
                    {
                        // ACM monitors use the NUC reset read, and contrast is taken from the
                        // device.
                        if (monitorSelected.MonitorType == MonitorTypeEnum.ACM)
                        {
                            FineTuneData fineTuneData = new FineTuneData();
                            // A false return leaves the values and the Prev snapshot as they were
                            // and skips the slider refresh.
                            retValueResetData = wfManager.GetResetCalibrationDataNUC(fineTuneData, monitorSelected.VideoWallDataIndex);
                            if (!retValueResetData)
                            {
                                return;
                            }

                            this.RGain = fineTuneData.rGain;
                            this.GGain = fineTuneData.gGain;
                            this.BGain = fineTuneData.bGain;
                            this.ROffset = fineTuneData.rOffset;
                            this.GOffset = fineTuneData.gOffset;
                            this.BOffset = fineTuneData.bOffset;
                            this.Contrast = fineTuneData.Contrast;
                            // Brightness is set to 0 here instead of being read from the device.
                            this.Brightness = 0;
                            this.Backlight = fineTuneData.Backlight;
                            // Snapshots the reset values so that a later RestorePrevData returns
                            // to them and not to an earlier load. The other two branches do the
                            // same.
                            this.BackUpData();
                        }
                        else if (monitorSelected is FutureMarsMonitorInfo || 
                                 monitorSelected.SeriesName == "GOLFS2014" ||
                                 monitorSelected.SeriesName == "MSTAR" ||
                                 monitorSelected.SeriesName == "HAWKTIZEN")
                        {
                            // FutureMars monitors and the three named series use the non-NUC reset
                            // read, with gains and offsets taken as read. Contrast is left
                            // unchanged.
                            FineTuneData fineTuneData = new FineTuneData();
                            retValueResetData = wfManager.GetResetCalibrationDataNonNUC(fineTuneData, monitorSelected.VideoWallDataIndex);
                            if (!retValueResetData)
                            {
                                return;
                            }

                            this.RGain = fineTuneData.rGain;
                            this.GGain = fineTuneData.gGain;
                            this.BGain = fineTuneData.bGain;
                            this.ROffset = fineTuneData.rOffset;
                            this.GOffset = fineTuneData.gOffset;
                            this.BOffset = fineTuneData.bOffset;
                            this.Backlight = fineTuneData.Backlight;
                            // The sbyte cast keeps brightness within -128..127. For an integer
                            // value of 250 it gives -6.
                            sbyte signedValue = (sbyte)fineTuneData.Brightness;
                            this.Brightness = signedValue;
                            this.BackUpData();
                        }
                        else
                        {
                            // Every other monitor kind uses the non-NUC reset read and treats
                            // gains and offsets as 8-bit two's-complement values. Contrast and
                            // brightness are left unchanged.
                            FineTuneData fineTuneData = new FineTuneData();
                            retValueResetData = wfManager.GetResetCalibrationDataNonNUC(fineTuneData, monitorSelected.VideoWallDataIndex);
                            if (!retValueResetData)
                            {
                                return;
                            }

                            // Values of 128 and above become value - 256. For example, 250 gives
                            // -6 and 128 gives -128, while 127 stays 127.
                            this.RGain = fineTuneData.rGain >= 128 ? fineTuneData.rGain - 256 : fineTuneData.rGain;
                            this.GGain = fineTuneData.gGain >= 128 ? fineTuneData.gGain - 256 : fineTuneData.gGain;
                            this.BGain = fineTuneData.bGain >= 128 ? fineTuneData.bGain - 256 : fineTuneData.bGain;
                            this.ROffset = fineTuneData.rOffset >= 128 ? fineTuneData.rOffset - 256 : fineTuneData.rOffset;
                            this.GOffset = fineTuneData.gOffset >= 128 ? fineTuneData.gOffset - 256 : fineTuneData.gOffset;
                            this.BOffset = fineTuneData.bOffset >= 128 ? fineTuneData.bOffset - 256 : fineTuneData.bOffset;
                            this.Backlight = fineTuneData.Backlight;
                            this.BackUpData();
                        }
                    }

                    // Runs only after a successful reset read. The early returns above never reach
                    // it.
                    if (retValueResetData && this._ftMeasurementBy == Common.FineTuneMeasurementBy.Percentage)
                    {
                        MainWindow window = Application.Current.MainWindow as MainWindow;
                        if (window != null)
                        {
                            window.FineTuneControl.SetSlidersForPercentage();
                            window.FineTuneControl.UpdateSliderForPercentage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
    } 
}
