/*
 * Keeps one shared settings object for the LFD monitor tool, reached through Current. It holds the
 * connection, the monitor collection, the selected video wall indices, the monitor whose settings
 * are on screen and the various apply-to choices. SetVirtualScreenRects starts from the top-left
 * physical screen, walks the others and hands their bounds, in the order found, to the monitor
 * entries. ResetDisplayMonitor picks the display monitor from the last selected index, pushes its
 * picture settings into the main window's controls and asks the video wall library about source
 * and gamma support. The slider properties compute common bounds over the selected monitors and
 * clamp targets as a side effect, while the toolbar and HDMI black level flags are read from and
 * written to the configuration XML on every access.
 */
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Management;
using DorveTra.Common;
using DorveTra.Common.SystemUtility;
using DorveTra.UserControls;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.FineTune;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Windows;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using ACMVideoWall = VideoWallUtilityCLIWrapper;
using DorveTra.ViewModel.Calibration;
using Application = System.Windows.Application;
using Point = System.Drawing.Point;

namespace DorveTra.ViewModel
{
    /// <summary>
    /// The singleton view model behind Current; of the members declared here, only ConnectionObj
    /// and MonitorCollection are left without XmlIgnore.
    /// </summary>
    [Serializable]
    public class LFDSettingsModel : ViewModelBase   //Singleton     
    {
        /// <summary>
        /// One cell of the rows-by-columns matrix that SetVirtualScreenRects builds, recording the
        /// order in which a screen was placed there and that screen's bounds.
        /// </summary>
        public struct LFDInfo
        {
            // Sequence number in which the monitor needs to be added. 
            // 0 signifies to add immediately. -1 signifies no need to add.
            public int SequenceNumber;

            // Monitor virtual area
            public Rectangle RCMonitorArea; 

            private LFDInfo(int seq = -1)
            {
                SequenceNumber = -1;
                RCMonitorArea = new Rectangle(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Indices in selection order; the last element is treated as the most recently selected
        /// monitor and is matched against MonitorInfoModel.VideoWallDataIndex, not against
        /// positions in MonitorCollection.
        /// </summary>
        [XmlIgnore]
        public List<int> SelectedMonitorIndices = new List<int>();
        private const int ZERO = 0;
        private const int ONE = 1;
        private const int TWO = 2;
        private const int TEN = 10;
        /// <summary>
        /// Distance in pixels past the edge of a placed screen at which SetVirtualScreenRects looks
        /// for the neighbouring screen; a neighbour whose bounds begin further away than this is
        /// not found.
        /// </summary>
        private const int OFFSET = 50;  // Variable used for monitor matrix creation        

        private bool isToolBarExpanded;
        private bool isHDMIBlackLevelChecked;
        private int _monitorIDSelected;
        private LocalUniformityResultData uniformityResult;
        /// <summary>
        /// Placeholder monitor shown whenever no connected, selected monitor is available;
        /// ResetDisplayMonitor reassigns this same instance each time, so changes made to it while
        /// it is shown are still there the next time it is shown.
        /// </summary>
        private readonly MonitorInfoModel defaultMonitor;
        private MonitorInfoModel _displayMonitor;
        /// <summary>
        /// Backing field for Current; null until the first read and again after Clear.
        /// </summary>
        private static LFDSettingsModel _current;
        private ObservableCollection < MonitorInfoModel > _monitorCollection;
        private ConnectionModel _connection;
        private bool isAppDataChanged = false;
        private bool isMonitorMenuEnabled = true;
        private bool isReplicationInProgress = false;
        private CalibrationSensorType _calibrationSensor = CalibrationSensorType.AutoDetect;
        private EepromApplyCurrentAllSource _eepromApply = EepromApplyCurrentAllSource.AllSource;
        private EepromApplyCurrentAllSource _eepromSrcType = EepromApplyCurrentAllSource.AllSource;
        private LuminanceOption _luminanceSelection = LuminanceOption.SpecificValue;
        private FineTuneMeasurementBy _ftMeasurementBy = FineTuneMeasurementBy.Value;
        private MonitorsSelection _irControlApplyTo = MonitorsSelection.Selected;
        private MonitorsSelection _powerApplyTo = MonitorsSelection.Selected;
        private MonitorsSelection _volumeApplyTo = MonitorsSelection.Selected;
        private MonitorsSelection _sourceApplyTo = MonitorsSelection.Selected;
        private MonitorsSelection _resetCalibration = MonitorsSelection.Selected;

        /// <summary>
        /// Private so that instances come from Current. Assigning DisplayMonitor here runs its
        /// setter, which casts Application.Current.MainWindow to MainWindow and reads its windows,
        /// so the first read of Current has to happen after the main window exists.
        /// </summary>
        private LFDSettingsModel ()
        {
            defaultMonitor = new NonACMMonitorInfoModel()
            {
                IsMute = false,
                Cable = CableType.RJ45,
                PowerMode = PowerMode.Off,
                IRControl = IRControlState.Active,
                Source = VideoInputs.DisplayPort1,
                MonitorStatus = Status.NotConnected
            };
            DisplayMonitor = defaultMonitor;
            _connection = new ConnectionModel();
            _monitorCollection = new ObservableCollection < MonitorInfoModel >();
            CloneCalibrationVideoInputs = new Collection<VideoInputs>();
        }

        /// <summary>
        /// Screen.FromPoint falls back to the nearest display when no display contains the point,
        /// so the Bounds check turns that fallback into null; SetVirtualScreenRects treats null as
        /// a probe that landed outside every screen.
        /// </summary>
        private static Screen ScreenFromPoint ( System.Drawing.Point p )
        {
            System.Drawing.Point point = new System.Drawing.Point(p.X, p.Y);
            Screen scr = Screen.FromPoint(point);

            return scr.Bounds.Contains(point) 
                    ? scr 
                    : null;
        }

        /// <summary>
        /// Tears the singleton down: the connection, display monitor and collection are released
        /// and _current is nulled, so the next read of Current constructs a fresh instance with a
        /// new default monitor. This object is not usable afterwards because its MonitorCollection
        /// is null.
        /// </summary>
        public void Clear ()
        {
            ConnectionObj = null;
            // Setting DisplayMonitor to null still runs the setter, so the main window must exist
            // here too; with null, an open internal pattern dialog gets its controls disabled.
            DisplayMonitor = null;
            // Clearing before dropping raises a reset notification on the existing collection for
            // anything still bound to it.
            MonitorCollection.Clear();
            MonitorCollection = null;
            // Has to come after the MonitorCollection assignment, whose setter sets
            // IsAppDataChanged to true.
            IsAppDataChanged = false;

            _current = null;
        }

        /// <summary>
        /// Counts monitors whose status is NotConnected; for the same collection state this count
        /// plus GetNumberOfVerifiedMonitors equals MonitorCollection.Count.
        /// </summary>
        public int GetNumberOfUnVerifiedMonitors ()
        {
            int ctr = 0;
            foreach ( MonitorInfoModel monitor in this.MonitorCollection )
            {
                if ( monitor.MonitorStatus == Status.NotConnected )
                    ctr++;
            }

            return ctr;
        }

        /// <summary>
        /// Returns the final element of SelectedMonitorIndices, or -1 when the list is empty; for
        /// example, indices 4, 1, 7 give 7.
        /// </summary>
        public int GetLastSelectedMonitorIndex ()
        {
            int lastMonitorIndex = -1;
            if ( SelectedMonitorIndices.Count > 0 )
            {
                lastMonitorIndex = SelectedMonitorIndices [ SelectedMonitorIndices.Count - 1 ];
            }

            return lastMonitorIndex;
        }

        /// <summary>
        /// This method will arrange the monitors based on the monitor size
        /// </summary>
        public void SetVirtualScreenRects ()
        {
            // Works in two stages. Every monitor first receives the bounds of the first screen.
            // With more than one screen, the top-left screen becomes cell [0,0] and further
            // screens are found by probing points just past placed screens: rightward along a row,
            // then downward or diagonally to start the next row. Each screen found goes to the
            // next MonitorCollection entry, so entry k receives the k-th screen discovered,
            // whatever its GridPosition; entries never reached keep the first screen's bounds.
            int nScreens = Screen.AllScreens.Length;

            // Take the first monitor as reference
            // This should not be resetted while saving or loading monitor config
            Rectangle rectRef = Screen.AllScreens [ 0 ].Bounds;

            // Convert monitor virtual screen rects to ACM monitor rect      
            int rows = Current.ConnectionObj.MatrixRows;
            // Matrix dimensions come from the singleton's ConnectionObj rather than from this
            // instance, so Current.ConnectionObj must be set before this runs.
            int columns = Current.ConnectionObj.MatrixColumns;
            byte [] acmIndexArray = new byte [ NumericConstants.MAX_POSSIBLE_MONITORS ];
            int acmIndexCtr = 0;
            
            foreach (MonitorInfoModel monitor in _monitorCollection)
            {
                // Take first monitor as reference 
                monitor.VirtualScreenRect = rectRef;
                acmIndexArray[acmIndexCtr++] = (byte)monitor.GridPosition;
            }            

            // LFDInfo is a struct, so a fresh array holds SequenceNumber 0 in every cell, which
            // would read as already placed; the loops below mark every cell -1 with an empty
            // rectangle before [0,0] is filled in.
            LFDInfo [ , ] lfdMatrix = new LFDInfo [ rows, columns ];
            int ctr, ctr1;

            // first create new matrix based on the r * c
            for ( ctr1 = 0; ctr1 < columns; ctr1++ )
            {
                for ( ctr = 0; ctr < rows; ctr++ )
                {
                    lfdMatrix [ ctr, ctr1 ].SequenceNumber = -1;
                    lfdMatrix [ ctr, ctr1 ].RCMonitorArea =
                        new Rectangle( 0, 0, 0, 0 );
                }
            }

            // Set the first monitor as reference
            lfdMatrix [ 0, 0 ].RCMonitorArea = rectRef;

            // add references directly to monitor virtual screen areas, because here only relative positioning is needed
            int count = 0;
            // With one screen the method ends here: every monitor keeps the first screen's bounds
            // and only [0,0] has a rectangle.
            if ( nScreens > 1 )
            {
                int nMaxMonitors = this._monitorCollection.Count;
                // Only the first min(monitor count, screen count) screens are searched for the
                // top-left one; for example, 3 monitors on 5 screens inspect screens 0 to 2.
                int nMonitors = ( nMaxMonitors < nScreens ? nMaxMonitors : nScreens );

                for ( int ctr2 = 0; ctr2 < nMonitors; ctr2++ )
                {
                    Rectangle scrRect = Screen.AllScreens [ ctr2 ].Bounds;
                    // Finds the top-left screen by chaining: a screen replaces the reference only
                    // if it is neither below it nor to its right. Screen 0 always matches itself,
                    // so with at least one monitor [0,0] gets SequenceNumber 0. Example: screens
                    // at x = 0, 1920 and -1920, all at y = 0, end with the one at -1920 as the
                    // reference and as the first monitor's rectangle.
                    if ( scrRect.Top <= rectRef.Top
                        && scrRect.Left <= rectRef.Left )
                    {
                        rectRef = scrRect;
                        _monitorCollection[0].VirtualScreenRect = rectRef;
                        lfdMatrix[0, 0].RCMonitorArea = rectRef;
                        // count is the index of the last MonitorCollection entry that received a
                        // screen; each later placement pre-increments it, so entries are filled 1,
                        // 2, 3 in the order screens are found.
                        count = 0;
                        lfdMatrix[0, 0].SequenceNumber = 0;
                    }
                }

                // A single monitor needs nothing beyond the top-left screen.
                if( _monitorCollection.Count == 1 )
                   return;

                // True while the previous probe placed a screen. Every move to a new row sets it
                // false, which makes that row start with the probe below the first cell of the row
                // above.
                bool lastAdded = true;

                Point cPoint = new Point(0, 0);
                // scr keeps the last probe's result between passes of the loop, and the branch
                // taken below depends on it.
                Screen scr = null;
                // start from left, then go in zig-zag fashion
                // use this to arrange monitors in the virtual monitor canvas based on physical monitors
                // i.e., row by row


                for ( ctr = ZERO; ctr < rows; )
                {
                    // Starting a row: when the last move was a row change and the row above has
                    // its first cell placed, probe just below the middle of that cell.
                    if ( !lastAdded &&
                        lfdMatrix [ ctr - ONE, ZERO ].SequenceNumber != -ONE )
                    {
                        // Example: a cell at (0, 0, 1920, 1080) gives the probe point (960, 1130),
                        // centred horizontally and 50 pixels below its bottom edge.
                        cPoint.X = lfdMatrix [ ctr - ONE, ZERO ].RCMonitorArea.Left +
                             ( lfdMatrix [ ctr - ONE, ZERO ].RCMonitorArea.Width / TWO );
                        
                        cPoint.Y = lfdMatrix [ ctr - ONE, ZERO ].RCMonitorArea.Bottom + OFFSET;
                        scr = ScreenFromPoint ( cPoint );
                        if ( scr != null )
                        {
                            lfdMatrix [ ctr, ZERO ].RCMonitorArea = scr.Bounds;
                            // count is pre-incremented so the newly found screen goes to the next
                            // monitor entry.
                            lfdMatrix [ ctr, ZERO ].SequenceNumber = ++count;
                            _monitorCollection [ count ].VirtualScreenRect = scr.Bounds;
                            lastAdded = true;
                        }
                    }

                    // When the downward probe found nothing, or the row above has no first cell,
                    // the row is built from the cells of the row above instead, probing to the
                    // right of and below each placed cell in turn.
                    if ( scr == null && ctr != ZERO )
                    {
                        for ( ctr1 = ZERO; ctr1 < columns; ctr1++ )
                        {
                            scr = null;
                            if ( !( lfdMatrix [ ctr - ONE, ctr1 ].SequenceNumber == -ONE ) )
                            {
                                // Example: a cell at (0, 0, 1920, 1080) gives the probe point
                                // (1970, 1620), 50 pixels right of the cell and half its height
                                // below its bottom edge.
                                cPoint.X =
                                    lfdMatrix [ ctr - ONE, ctr1 ].RCMonitorArea.Right + OFFSET;
                                cPoint.Y =
                                    lfdMatrix [ ctr - ONE, ctr1 ].RCMonitorArea.Bottom +
                                    ( lfdMatrix [ ctr - ONE, ctr1 ].RCMonitorArea.Height / TWO );

                                scr = ScreenFromPoint ( cPoint );
                            }

                            if ( scr != null )
                            {
                                // A screen found here fills column ctr1 of the current row,
                                // directly under the cell it was probed from, unlike the rightward
                                // scan which fills the next column.
                                lfdMatrix [ ctr, ctr1 ].RCMonitorArea = scr.Bounds;
                                    lfdMatrix [ ctr, ctr1 ].SequenceNumber = ++count;
                                _monitorCollection [ count ].VirtualScreenRect = scr.Bounds;
                                lastAdded = true;
                            }
                            else
                            {
                                // The first column without a hit ends this row: move down one row
                                // and, with lastAdded false, let the next pass start with the
                                // downward probe.
                                lastAdded = false;
                                ctr++;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise scan right along the current row from its first cell. Example
                        // for a 2 by 2 wall of 1920x1080 screens at (0,0), (1920,0), (0,1080) and
                        // (1920,1080) with four monitors: row 0 probes (1970, 540) and places
                        // (1920,0) at [0,1] for entry 1; the end of the row moves to row 1, whose
                        // downward probe (960, 1130) places (0,1080) at [1,0] for entry 2; the
                        // scan then probes (1970, 1620) and places (1920,1080) at [1,1] for entry
                        // 3.
                        for ( ctr1 = ZERO; ctr1 < columns; ctr1++ )
                        {
                            scr = null;
                            // A probe is made only while the previous step succeeded, a column
                            // remains to the right and the current cell has been placed; when any
                            // of these fails, scr stays null and the else branch below ends the
                            // row.
                            if ( lastAdded && ctr1 + ONE < columns &&
                                lfdMatrix [ ctr, ctr1 ].SequenceNumber != -ONE )
                            {
                                // Example: from (0, 0, 1920, 1080) the probe point is (1970, 540),
                                // 50 pixels right of the cell at its vertical middle.
                                cPoint.X =
                                    lfdMatrix [ ctr, ctr1 ].RCMonitorArea.Right + OFFSET;
                                cPoint.Y =
                                    lfdMatrix [ ctr, ctr1 ].RCMonitorArea.Top +
                                    ( lfdMatrix [ ctr, ctr1 ].RCMonitorArea.Height / TWO );

                                scr = ScreenFromPoint ( cPoint );
                            }

                            if ( scr != null )
                            {
                                // The screen found goes into the next column of the same row, so a
                                // row fills left to right from column 0.
                                lfdMatrix [ ctr, ctr1 + ONE ].RCMonitorArea = scr.Bounds;
                                    lfdMatrix [ ctr, ctr1 + ONE ].SequenceNumber = ++count;
                                _monitorCollection [ count ].VirtualScreenRect = scr.Bounds;
                                lastAdded = true;
                            }
                            else
                            {
                                lastAdded = false;
                                ctr++;
                                break;
                            }

                            if ( ctr1 >= ( columns - ONE ) )
                            {
                                lastAdded = false;
                                ctr++;
                                break;
                            }
                        }
                    }

                    // Stops once the row counter passes the last matrix row, so no more than rows
                    // by columns screens are placed.
                    if ( ctr >= rows )
                    {
                        break;
                    }
                }
            }
        }

        public void ResetDisplayMonitor()
        {
            // The display monitor is taken from the last entry of SelectedMonitorIndices, matched
            // by VideoWallDataIndex, and only if that monitor's status is other than NotConnected;
            // in every other case, including an empty collection or no selection, the default
            // monitor is shown. Both paths end by calling UpdateSourceProperties on the main
            // window's picture settings control.
            if (MonitorCollection.Count != ZERO
                && GetLastSelectedMonitorIndex() != -ONE                
                && (MonitorCollection.FirstOrDefault
                        (m => m.VideoWallDataIndex == GetLastSelectedMonitorIndex()
                            && m.MonitorStatus != Status.NotConnected)) != null)
            {
                // Assigning DisplayMonitor runs its setter first, so slider bounds are
                // re-announced and emulation IDs synchronized before any control below is touched.
                DisplayMonitor = MonitorCollection.First(m => m.VideoWallDataIndex == GetLastSelectedMonitorIndex()
                                                            && m.MonitorStatus != Status.NotConnected);

                // The two monitor kinds are handled separately: non-ACM monitors only get their
                // white balance controls restored, while ACM monitors also get gamma or DICOM and
                // uniformity controls.
                if (DisplayMonitor is NonACMMonitorInfoModel)
                {
                    Logger.Log("NonACMMonitorInfoModel", LoggingType.Info);

                    // Non-ACM monitors always have uniformity switched to NotUse when shown,
                    // whether or not they are selected.
                    DisplayMonitor.PictureSettingsObj.UniformitySelection = UniformityOption.NotUse;

                    // Controls are only updated for a monitor that is currently selected; an
                    // unselected monitor becomes the display monitor without touching them.
                    if (DisplayMonitor.IsMonitorSelected)
                    {
                        switch (DisplayMonitor.PictureSettingsObj.WBSelection)
                        {
                            // In Emulation mode the combo box is selected by the ID's
                            // current-culture string, not by index.
                            case WhiteBalanceOption.Emulation:
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.rdoWBEmulation.IsChecked = true;
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.comboBoxSelectedMonitorID.SelectedItem =
                                    DisplayMonitor.PictureSettingsObj.MonitorIDSelected.ToString(CultureInfo.CurrentCulture);
                                break;
                            // In Use mode the monitor ID combo box is reset to its first item
                            // before the Use radio button is checked.
                            case WhiteBalanceOption.Use:
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.comboBoxSelectedMonitorID.SelectedIndex = 0;
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.rdoWBUse.IsChecked = true;
                                if (LuminanceSelection == LuminanceOption.MaxPossibleMatching)
                                {
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioWBLuminanceMaxMatch.IsChecked = true;
                                }
                                else if (LuminanceSelection == LuminanceOption.SpecificValue)
                                {
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioBtnSpecificValue.IsChecked = true;
                                    // A stored target outside the slider's range is replaced by
                                    // the slider's current value before it reaches the spinner;
                                    // for example, with a range of 100 to 500 and the slider at
                                    // 300, a target of 600 becomes 300. Color temperature gets the
                                    // same treatment next.
                                    if (((MainWindow)Application.Current.MainWindow).PictureSettingsControl.sldrSpecificLuminanceValue.Maximum < DisplayMonitor.PictureSettingsObj.TargetLuminance
                                        || ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.sldrSpecificLuminanceValue.Minimum > DisplayMonitor.PictureSettingsObj.TargetLuminance)
                                    {
                                        DisplayMonitor.PictureSettingsObj.TargetLuminance = (int)((MainWindow)Application.Current.MainWindow).PictureSettingsControl.sldrSpecificLuminanceValue.Value;
                                    }
                                    if (((MainWindow)Application.Current.MainWindow).PictureSettingsControl.sliderColorTemp.Maximum < DisplayMonitor.PictureSettingsObj.TargetColorTemperature
                                        || ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.sliderColorTemp.Minimum > DisplayMonitor.PictureSettingsObj.TargetColorTemperature)
                                    {
                                        DisplayMonitor.PictureSettingsObj.TargetColorTemperature = (int)((MainWindow)Application.Current.MainWindow).PictureSettingsControl.sliderColorTemp.Value;
                                    }
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.spLuminance.SpinnerValue =
                                        DisplayMonitor.PictureSettingsObj.TargetLuminance.ToString(CultureInfo.CurrentCulture);
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.spColorTemp.SpinnerValue =
                                        DisplayMonitor.PictureSettingsObj.TargetColorTemperature.ToString(CultureInfo.CurrentCulture);
                                }
                                else
                                {
                                }
                                break;
                        }
                        if (UserControls.PictureSettings.Instance != null)
                        {
                            // Non-ACM monitors always use General mode for these controls,
                            // whatever UIHelpers.PictureMode holds.
                            DisplayMonitor.PictureSettingsObj.BroadCasteModeCtrlVisibility = PictureSettingMode.General;
                            DisplayMonitor.PictureSettingsObj.UpdatePictureSettingCtrls(UserControls.PictureSettings.Instance,false);
                        }
                    }
                }
                else if (DisplayMonitor is ACMMonitorInfoModel)
                {
                    if (DisplayMonitor.IsMonitorSelected)
                    {
                        // The gamma curve wins when both step values are set; DICOM is chosen only
                        // when the gamma step is null, and with neither set the radio buttons are
                        // left as they are.
                        if (DisplayMonitor.PictureSettingsObj.GammaCurveStepValue != null)
                        {
                            ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.rdoGammaCurve.IsChecked = true;
                            ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.comboBoxGammaCurveSteps.SelectedValue = DisplayMonitor.PictureSettingsObj.GammaCurveStepValue;
                        }
                        else if (DisplayMonitor.PictureSettingsObj.DICOMCurveStepValue != null)
                        {
                            ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.rdoDICOM.IsChecked = true;
                            ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.comboBoxDICOMCurveSteps.SelectedValue = DisplayMonitor.PictureSettingsObj.DICOMCurveStepValue;
                        }
                        else
                        {
                            
                        }

                        if (DisplayMonitor.PictureSettingsObj.UniformitySelection == UniformityOption.Use)
                        {
                            // An unrecognised size falls back to the 5x3 button, the same as
                            // FiveByThree.
                            switch ( DisplayMonitor.PictureSettingsObj.UniformitySizeMatrix )
                            {
                                case UniformitySize.FiveByThree:
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioUniformity5X3.IsChecked = true;
                                    break;

                                case UniformitySize.FiveByFive:
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioUniformity5X5.IsChecked = true;
                                    break;

                                case UniformitySize.SevenBySeven:
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioUniformity7X7.IsChecked = true;
                                    break;

                                default:
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioUniformity5X3.IsChecked = true;
                                    break;
                            }
                        }

                        // Same restore as for non-ACM monitors, except that the luminance and
                        // color temperature targets go to the spinners without a range check and
                        // the luminance choice is read from Current.
                        switch (DisplayMonitor.PictureSettingsObj.WBSelection)
                        {
                            case WhiteBalanceOption.Emulation:
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.rdoWBEmulation.IsChecked = true;
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.comboBoxSelectedMonitorID.SelectedItem =
                                    DisplayMonitor.PictureSettingsObj.MonitorIDSelected.ToString(CultureInfo.CurrentCulture);
                                break;
                            case WhiteBalanceOption.Use:
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.comboBoxSelectedMonitorID.SelectedIndex = 0;
                                ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.rdoWBUse.IsChecked = true;
                                if (Current.LuminanceSelection == LuminanceOption.MaxPossibleMatching)
                                {
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioWBLuminanceMaxMatch.IsChecked = true;
                                }
                                else if (Current.LuminanceSelection == LuminanceOption.SpecificValue)
                                {
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.radioBtnSpecificValue.IsChecked = true;
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.spLuminance.SpinnerValue =
                                        DisplayMonitor.PictureSettingsObj.TargetLuminance.ToString(CultureInfo.CurrentCulture);
                                    ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.spColorTemp.SpinnerValue =
                                        DisplayMonitor.PictureSettingsObj.TargetColorTemperature.ToString(CultureInfo.CurrentCulture);
                                }
                                else
                                {

                                }
                                break;
                        }
                        if (UserControls.PictureSettings.Instance != null)
                        {
                            // The bool passed to UpdatePictureSettingCtrls is true only in
                            // Broadcasting mode, while the monitor's BroadCasteModeCtrlVisibility
                            // takes the mode value itself.
                            bool broadCasteModeCtrlVisibility = ((UIHelpers.PictureMode == PictureSettingMode.Broadcasting) ? true : false);
                            Current.DisplayMonitor.PictureSettingsObj.BroadCasteModeCtrlVisibility = UIHelpers.PictureMode;
                            DisplayMonitor.PictureSettingsObj.UpdatePictureSettingCtrls(UserControls.PictureSettings.Instance,broadCasteModeCtrlVisibility);
                        }
                    }
                }
                else
                {
                    // Reached for a display monitor of any other MonitorInfoModel subtype, which
                    // is replaced by the default monitor in General mode.
                    DisplayMonitor = defaultMonitor;
                    Current.DisplayMonitor.PictureSettingsObj.BroadCasteModeCtrlVisibility = PictureSettingMode.General;
                    DisplayMonitor.PictureSettingsObj.UpdatePictureSettingCtrls(UserControls.PictureSettings.Instance,false);
                }

                // update menu status accordingly

                if (MonitorCollection.Count(m => m.IsMonitorSelected) == ONE)
                    IsMonitorMenuEnabled = true;
                else
                    IsMonitorMenuEnabled = false;

                // The video wall library is then asked about this monitor's capabilities.
                // Everything up to the gamma adjustments runs inside one try, so any exception
                // there, including a failure reading the configuration file, hides the source
                // controls for this model name and is logged.
                ACMVideoWall.CVideoWallUtility videoWallUtility = ACMVideoWall.CVideoWallUtility.GetInstance();
                bool isDispPortSup = false;
                int pipSupport = ZERO, pbpSupport = ZERO, mgaSupport = ZERO;
                int numVideoSources = ZERO;

                try
                {
                    // The return value is only tested for nonzero; the four ref arguments come
                    // back filled for the checks that follow.
                    numVideoSources = videoWallUtility.GetC4CmdData ( DisplayMonitor.VideoWallDataIndex, 
                        ref isDispPortSup, ref pipSupport, ref pbpSupport, ref mgaSupport);

                    if (Convert.ToBoolean(numVideoSources))
                    {
                        // On a nonzero result, source visibility follows isDispPortSup with an
                        // empty model name; the catch below passes the monitor's ModelName and
                        // false instead.
                        UserControls.Calibration.SetSourceVisibility ( String.Empty, Convert.ToBoolean(isDispPortSup) );

                        // Gamma and flow grid controls are only adjusted when pipSupport differs
                        // from TWO and the display monitor is selected.
                        if ( pipSupport != TWO )
                        {
                            if ( DisplayMonitor.IsMonitorSelected )
                            {
                                // With mgaSupport ONE, a gamma curve selection other than the
                                // first ACM step is pushed back to that first step by setting the
                                // combo box rather than the model.
                                if ( mgaSupport == ONE )
                                {
                                    Logger.Log ( "MGA Not Supported", LoggingType.Info );
                                    // Checking Whether the Selected Gamma option was Gamma Curve
                                    if ( DisplayMonitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve
                                        && DisplayMonitor.PictureSettingsObj.GammaCurveStepValue != null 
                                        && DisplayMonitor.PictureSettingsObj.GammaCurveStepValue != 
                                            NumericConstants.ACMGammaCurveSteps.First() )
                                        {
                                        // Picture Settings UI uses the same data bindings for both General and Pic boost
                                        // So when Pic boost and MGA are not supported, then we are lighting up DarkScreenShowGamma radio button,
                                        // which should be actually lit-up only in the Pic Boost context.
                                        // So we allow binding to work, and then display the radio button by force (after clinet's request)
                                        ( (MainWindow)Application.Current.MainWindow ).PictureSettingsControl.comboBoxGammaCurveSteps.SelectedValue = NumericConstants.ACMGammaCurveSteps.First();
                                        
                                        Logger.Log ( "Gamma is changing to " + NumericConstants.ACMGammaCurveSteps.First(), LoggingType.Info );
                                    }
                                }
                                // With mgaSupport TWO, the default gamma step is read from the
                                // configuration file: an attribute holds a serialized
                                // DefaultDataModel as XML text, which is parsed and deserialized,
                                // and its PicBoostInfo.GammaCurveStep replaces the monitor's step
                                // unless that step already equals the first ACM step. The combo
                                // box is then set from the monitor's step.
                                if ( mgaSupport == TWO )
                                {
                                    Logger.Log("MGA Supported. Setting Gamma value.", LoggingType.Info);
                                    //Checking whether it was Gammacurve selected
                                    if (DisplayMonitor.PictureSettingsObj.GammaSelection == GammaOption.GammaCurve
                                        && DisplayMonitor.PictureSettingsObj.GammaCurveStepValue != null)
                                    {
                                        // Getting Value from Config Doc
                                        XMLHelper xmlHelper = new XMLHelper();
                                        xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
                                        XElement xRoot = XMLHelper.Parse(xmlHelper.XDoc.ToString());
                                        XElement xElement = XMLHelper.SelectElement(xRoot, StringConstants.CONFIG_GAMMA_DEFAULT, null);
                                        String savedData = XMLHelper.GetAttribute(xElement, StringConstants.CONFIG_GAMMA_VALUE_ELEMENT).ToString();

                                        XmlDocument doc = new XmlDocument();
                                        // With XmlResolver null, external entities or DTDs
                                        // referenced by the stored text are not fetched while
                                        // loading.
                                        doc.XmlResolver = null;
                                        doc.LoadXml(savedData);

                                        XmlSerializer serializer = new XmlSerializer(typeof(DefaultDataModel));
                                        // The XmlDocument round trip means the attribute text must
                                        // be well-formed XML; a parse or deserialization failure
                                        // ends up in the catch below.
                                        System.IO.StringReader sr = new System.IO.StringReader(doc.InnerXml);
                                        DefaultDataModel _dModel = (DefaultDataModel)serializer.Deserialize(sr);
                                        if ( DisplayMonitor.PictureSettingsObj.GammaCurveStepValue != NumericConstants.ACMGammaCurveSteps.First() )
                                        {
                                            Logger.Log("Setting Gamma value.", LoggingType.Info);
                                            DisplayMonitor.PictureSettingsObj.GammaCurveStepValue 
                                                = (int)_dModel.PicBoostInfo.GammaCurveStep;
                                        }                                                                                                       
                                    }
                                    ( (MainWindow)Application.Current.MainWindow ).PictureSettingsControl.comboBoxGammaCurveSteps.SelectedValue 
                                        = DisplayMonitor.PictureSettingsObj.GammaCurveStepValue;                                    
                                }
                                ( (MainWindow)Application.Current.MainWindow ).PictureSettingsControl.flowViewGrid.SelectedValue = DisplayMonitor.PictureSettingsObj.FlowGridSelection;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UserControls.Calibration.SetSourceVisibility(DisplayMonitor.ModelName, false);
                    Logger.Log("ResetDisplayMonitor : MGA, PIP support : " + ex.Message, LoggingType.Error);
                }

                // HDMI black level applies only to a selected monitor: it is enabled when the
                // workflow library reports support for this index, and checked only when it is
                // enabled and the stored flag in the configuration file is true.
                if ( DisplayMonitor.IsMonitorSelected )
                {
                    ACMWorkflowCLIWrapper.WorkflowCLIWrapper workflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();

                    DisplayMonitor.FineTuneObj.IsHDMIBlackLevelEnabled =
                            workflow.IsHDMIBlackLevelSupport(DisplayMonitor.VideoWallDataIndex);

                    // IsHDMIBlackLevelChecked re-reads the configuration file on each get, so this
                    // reflects the file, not an earlier in-memory value.
                    DisplayMonitor.FineTuneObj.IsHDMIBlackLevelChecked
                        = (DisplayMonitor.FineTuneObj.IsHDMIBlackLevelEnabled && IsHDMIBlackLevelChecked) ? true : false;
                }
            
            }
            else
            {
                // Fallback when no connected monitor matches the last selection.
                Logger.Log( "ResetDisplayMonitor : Creating default monitor.", LoggingType.Info );
                DisplayMonitor = defaultMonitor;
                Current.DisplayMonitor.PictureSettingsObj.BroadCasteModeCtrlVisibility = PictureSettingMode.General;
                DisplayMonitor.PictureSettingsObj.UpdatePictureSettingCtrls(UserControls.PictureSettings.Instance,false);
                // A color temperature sitting at NonACMMinColorTemperature is raised to
                // DEFAULT_TARGETCOLORTEMP; any other value is kept.
                if (Current.DisplayMonitor.PictureSettingsObj.TargetColorTemperature == NumericConstants.NonACMMinColorTemperature)
                {
                    Current.DisplayMonitor.PictureSettingsObj.TargetColorTemperature = NumericConstants.DEFAULT_TARGETCOLORTEMP;
                }
            }
            ((MainWindow)Application.Current.MainWindow).PictureSettingsControl.UpdateSourceProperties();
        }

        public int GetNumberOfVerifiedMonitors ()
        {
            int ctr = 0;
            foreach ( MonitorInfoModel monitorInfo in MonitorCollection )
            {
                // check for status for verified monitors
                if ( monitorInfo.MonitorStatus != Status.NotConnected )
                    ++ctr;
            }

            return ctr;
        }
        

        [XmlIgnore]
        public static LFDSettingsModel Current
        {
            // Created on first read; assigning replaces it, and after Clear the next read builds a
            // new instance.
            get
            {
                if ( _current == null )
                    _current = new LFDSettingsModel ();
                return _current;
            }
            set
            {
                _current = value;
            }
        }

        public ConnectionModel ConnectionObj
        {
            get
            {
                return _connection;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _connection = value;
                OnPropertyChanged ( "ConnectionObj" );
            }
        }

        public ObservableCollection < MonitorInfoModel > MonitorCollection
        {
            get
            {
                return _monitorCollection;
            }
            // Replacing the whole collection marks the application data as changed; adding to or
            // removing from the existing collection does not go through this setter and leaves the
            // flag alone.
            set
            {
                _monitorCollection = value;
                IsAppDataChanged = true;
                OnPropertyChanged ( "MonitorCollection" );
            }
        }

        [XmlIgnore]
        public bool IsHDMIBlackLevelChecked
        {
            // Each read loads the configuration file through XMLHelper, finds the HDMI black level
            // element and converts its attribute to bool, overwriting the backing field.
            get
            {
                XMLHelper xmlHelper = new XMLHelper();
                xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
                XElement xRoot = XMLHelper.Parse(xmlHelper.XDoc.ToString());
                XElement xElement = XMLHelper.SelectElement(xRoot, StringConstants.CONFIG_HDMI_BLACK_LEVEL, null);
                isHDMIBlackLevelChecked 
                    = Convert.ToBoolean(XMLHelper.GetAttribute(xElement, StringConstants.CONFIG_HDMI_BLACK_LEVEL_IS_CHECKED_ELEMENT));

                return isHDMIBlackLevelChecked;
            }
            // Writes through to the file: the field is set, the configuration is loaded again, the
            // attribute is replaced and the whole root is saved back to the same path before
            // listeners are notified.
            set
            {
                this.isHDMIBlackLevelChecked = value;

                XMLHelper xmlHelper = new XMLHelper();
                xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
                XElement xRoot = XMLHelper.Parse(xmlHelper.XDoc.ToString());
                XElement xElement = XMLHelper.SelectElement(xRoot, StringConstants.CONFIG_HDMI_BLACK_LEVEL, null);
                XMLHelper.SetAttribute(xElement, StringConstants.CONFIG_HDMI_BLACK_LEVEL_IS_CHECKED_ELEMENT, isHDMIBlackLevelChecked);

                xRoot.Save(xmlHelper.FilePath);

                OnPropertyChanged("IsHDMIBlackLevelChecked");
            }
        }

        // for temporary access to PictureSettings control from UserControls.Calibration
        [XmlIgnore]
        public static UserControls.PictureSettings PictureSettingsControlReference { get; set; }

        // for temporary access to Main window
        [XmlIgnore]
        public static MainWindow MainWindowReference { get; set; }

        [XmlIgnore]
        public bool CACalibratorInitDone { get; set; }

        [XmlIgnore]
        public bool ColorMunkiCalibratorInitDone { get; set; }

        [XmlIgnore]
        public bool I1ProCalibratorInitDone { get; set; }

        [XmlIgnore]
        public bool IsMonitorMenuEnabled
        {
            get
            {
                return isMonitorMenuEnabled;
            }
            set
            {
                isMonitorMenuEnabled = value;
                OnPropertyChanged("IsMonitorMenuEnabled"); 
            }
        }

        [XmlIgnore]
        public LuminanceOption LuminanceSelection
        {
            get
            {
                return _luminanceSelection;
            }
            set
            {
                _luminanceSelection = value;
                OnPropertyChanged("LuminanceSelection");
            }
        }

        [XmlIgnore]
        public EepromApplyCurrentAllSource EepromSrcType
        {
            get
            {
                return _eepromSrcType;
            }
            set
            {
                _eepromSrcType = value;
                OnPropertyChanged ( "EepromSrcType" );
            }
        }

        [XmlIgnore]
        public EepromApplyCurrentAllSource EepromApply
        {
            get
            {
                return _eepromApply;
            }
            set
            {
                _eepromApply = value;
                OnPropertyChanged("EepromApply");
            }
        }

        [XmlIgnore]
        public CalibrationSensorType CalibrationSensor
        {
            get
            {
                return _calibrationSensor;
            }
            set
            {
                _calibrationSensor = value;
                OnPropertyChanged( "CalibrationSensor" );
            }
        }

        [XmlIgnore]
        public FineTuneMeasurementBy FTMeasurementBy
        {
            get
            {
                return _ftMeasurementBy;
            }
            set
            {
                _ftMeasurementBy = value;
                OnPropertyChanged("FTMeasurementBy");
            }
        }

        [XmlIgnore]
        public MonitorsSelection IRControlApplyTo
        {
            get
            {
                return _irControlApplyTo;
            }
            set
            {
                _irControlApplyTo = value;
                OnPropertyChanged("IRControlApplyTo");
            }
        }

        [XmlIgnore]
        public MonitorsSelection PowerApplyTo
        {
            get
            {
                return _powerApplyTo;
            }
            set
            {
                _powerApplyTo = value;
                OnPropertyChanged("PowerApplyTo");
            }
        }

        [XmlIgnore]
        public MonitorsSelection VolumeApplyTo
        {
            get
            {
                return _volumeApplyTo;
            }
            set
            {
                _volumeApplyTo = value;
                OnPropertyChanged("VolumeApplyTo");
            }
        }

        [XmlIgnore]
        public MonitorsSelection SourceApplyTo
        {
            get
            {
                return _sourceApplyTo;
            }
            set
            {
                _sourceApplyTo = value;
                OnPropertyChanged("SourceApplyTo");
            }
        }

        [XmlIgnore]
        public MonitorsSelection ResetCalibration
        {
            get
            {
                return _resetCalibration;
            }
            set
            {
                _resetCalibration = value;
                OnPropertyChanged("ResetCalibration");
            }
        }        

        [XmlIgnore]
        public int SliderMinLuminance
        {
            get
            {
                // Starts from Int32.MinValue and keeps the largest MinLuminance among selected
                // monitors, so the lower bound fits every selected monitor; for example, minimums
                // 100 and 150 give 150.
                int minValue = Int32.MinValue;
                foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                {
                    MonitorInfoModel item = monitorModel;
                    if (item.IsMonitorSelected && item.PictureSettingsObj.MinLuminance > minValue)
                    {
                        minValue = item.PictureSettingsObj.MinLuminance;
                    }
                }
                // With no monitor selected, the display monitor's own minimum is returned instead
                // of Int32.MinValue.
                if (Current.MonitorCollection.Where(m => m.IsMonitorSelected).Count() == 0)
                {
                    minValue = Current.DisplayMonitor.PictureSettingsObj.MinLuminance;
                }
                // Reading this property can change data: with two or more indices selected and the
                // last selected monitor's target below the common minimum, every selected
                // monitor's target is raised to it, so in the example above a target of 120
                // becomes 150 on all of them. A monitor matching the last index has to exist here.
                if (SelectedMonitorIndices.Count >= TWO 
                    && Current.MonitorCollection.FirstOrDefault(m => m.VideoWallDataIndex == GetLastSelectedMonitorIndex()).PictureSettingsObj.TargetLuminance < minValue)
                {
                    foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                    {
                        MonitorInfoModel item = monitorModel;
                        item.PictureSettingsObj.TargetLuminance = minValue;
                    }
                }
                return minValue;
            }
        }

        [XmlIgnore]
        public int SliderMaxLuminance
        {
            get
            {
                // Mirror of the minimum: starts at Int32.MaxValue and keeps the smallest
                // MaxLuminance, so maximums 500 and 450 give 450, and with two or more selected a
                // last selected target of 480 pulls every selected monitor's target down to 450.
                int maxValue = Int32.MaxValue;
                foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                {
                    MonitorInfoModel item = monitorModel;
                    if (item.IsMonitorSelected && item.PictureSettingsObj.MaxLuminance < maxValue)
                    {
                        maxValue = item.PictureSettingsObj.MaxLuminance;
                    }
                }
                if (Current.MonitorCollection.Where(m => m.IsMonitorSelected).Count() == 0)
                {
                    maxValue = Current.DisplayMonitor.PictureSettingsObj.MaxLuminance;
                }
                if (SelectedMonitorIndices.Count >= TWO 
                    && Current.MonitorCollection.FirstOrDefault(m => m.VideoWallDataIndex == GetLastSelectedMonitorIndex()).PictureSettingsObj.TargetLuminance > maxValue)
                {
                    foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                    {
                        MonitorInfoModel item = monitorModel;
                        item.PictureSettingsObj.TargetLuminance = maxValue;
                    }
                }
                return maxValue;
            }
        }

        [XmlIgnore]
        public int SliderMinColorTemperature
        {
            get
            {
                // Same scheme for color temperature: the largest MinColorTemperature among
                // selected monitors, or the display monitor's when none is selected.
                int minValue = Int32.MinValue;
                foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                {
                    MonitorInfoModel item = monitorModel;
                    if (item.IsMonitorSelected && item.PictureSettingsObj.MinColorTemperature > minValue)
                    {
                        minValue = item.PictureSettingsObj.MinColorTemperature;
                    }
                }
                if (Current.MonitorCollection.Where(m => m.IsMonitorSelected).Count() == 0)
                {
                    minValue = Current.DisplayMonitor.PictureSettingsObj.MinColorTemperature;
                }
                // With two or more selected, a last selected target below this bound raises every
                // selected monitor's target to it.
                if (SelectedMonitorIndices.Count >= TWO 
                    && Current.MonitorCollection.FirstOrDefault(m => m.VideoWallDataIndex == GetLastSelectedMonitorIndex()).PictureSettingsObj.TargetColorTemperature < minValue)
                {
                    foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                    {
                        MonitorInfoModel item = monitorModel;
                        item.PictureSettingsObj.TargetColorTemperature = minValue;
                    }
                }
                return minValue;
            }
        }

        [XmlIgnore]
        public int SliderMaxColorTemperature
        {
            get
            {
                // The smallest MaxColorTemperature among selected monitors, or the display
                // monitor's when none is selected.
                int maxValue = Int32.MaxValue;
                foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                {
                    MonitorInfoModel item = monitorModel;
                    if (item.IsMonitorSelected && item.PictureSettingsObj.MaxColorTemperature < maxValue)
                    {
                        maxValue = item.PictureSettingsObj.MaxColorTemperature;
                    }
                }
                if (Current.MonitorCollection.Where(m => m.IsMonitorSelected).Count() == 0)
                {
                    maxValue = Current.DisplayMonitor.PictureSettingsObj.MaxColorTemperature;
                }
                // With two or more selected, a last selected target above this bound lowers every
                // selected monitor's target to it.
                if (SelectedMonitorIndices.Count >= TWO 
                    && Current.MonitorCollection.FirstOrDefault(m => m.VideoWallDataIndex == GetLastSelectedMonitorIndex()).PictureSettingsObj.TargetColorTemperature > maxValue)
                {
                    foreach (var monitorModel in Current.MonitorCollection.Where(m => m.IsMonitorSelected))
                    {
                        MonitorInfoModel item = monitorModel;
                        item.PictureSettingsObj.TargetColorTemperature = maxValue;
                    }
                }
                return maxValue;
            }
        }

        /// <summary>
        /// Plain flag with no change notification, so bindings are not told when it changes.
        /// </summary>
        [XmlIgnore]
        public bool IsAppDataChanged
        {
            get
            {
                return isAppDataChanged;
            }
            set
            {
                isAppDataChanged = value;
            }
        }

        [XmlIgnore]
        public string SaveFilePath { get; set; }

        [XmlIgnore]
        public bool IsUpdateFromConnectionTabBlocked { get; set; }

        [XmlIgnore]
        public Collection<VideoInputs> CloneCalibrationVideoInputs { get; set; }

        [XmlIgnore]
        public int SelectedMonitorCount
        {
            get
            {
                // Reads the monitors' own IsMonitorSelected flags, not SelectedMonitorIndices.
                return _monitorCollection.Count(m => m.IsMonitorSelected);
            }
        }

        [XmlIgnore]
        public bool IsReplicationInProgress
        {
            get
            {
                return isReplicationInProgress;
            }
            set
            {
                isReplicationInProgress = value;
            }
        }

        [XmlIgnore]
        public int MonitorIDSelected
        {
            get { return _monitorIDSelected; }
            set
            {
                // Notifies only on an actual change, unlike most setters here.
                if (_monitorIDSelected != value)
                {
                    _monitorIDSelected = value;
                    OnPropertyChanged("MonitorIDSelected");
                }
            }
        }   

        [XmlIgnore]
        public LocalUniformityResultData UniformityResult
        {
            get
            {
                return uniformityResult;
            }
            set
            {
                uniformityResult = value;
                OnPropertyChanged("UniformityResult");
            }
        }

        [XmlIgnore]
        public MonitorInfoModel DisplayMonitor
        {
            get
            {
                return _displayMonitor;
            }
            set
            {
                // Slider bounds are announced first so bound sliders re-read them for the new
                // monitor; those getters can clamp the targets of selected monitors.
                _displayMonitor = value;
                OnPropertyChanged("SliderMinLuminance");
                OnPropertyChanged("SliderMaxLuminance");
                OnPropertyChanged("SliderMinColorTemperature");
                OnPropertyChanged("SliderMaxColorTemperature");
                OnPropertyChanged("DisplayMonitor");
                // Open measurement windows are refreshed with the new monitor, which is null after
                // Clear.
                if (((MainWindow)Application.Current.MainWindow).MeasureWnd != null)
                {
                    ((MainWindow)Application.Current.MainWindow).MeasureWnd.measureUniformity.Refresh( true, _displayMonitor );
                    ((MainWindow)Application.Current.MainWindow).MeasureWnd.measureWB.Refresh( true, _displayMonitor );
                }

                // The internal pattern dialog's controls are enabled only for ACM monitors; any
                // other monitor, or null, disables them.
                if (((MainWindow)Application.Current.MainWindow).InternalPatternDlg != null)
                {
                    if (DisplayMonitor is ACMMonitorInfoModel)
                    {
                        ((MainWindow)Application.Current.MainWindow).InternalPatternDlg.EnableControls(true);
                    }
                    else
                    {
                        ((MainWindow)Application.Current.MainWindow).InternalPatternDlg.EnableControls(false);
                    }
                }

                // Keeps the emulation target consistent across the selection: if any selected
                // monitor has the MonitorID the display monitor emulates, the target is set to -1
                // on every selected monitor; otherwise the display monitor's target is copied to
                // all of them. For example, emulating ID 3 with selected IDs 1, 2 and 3 sets -1
                // everywhere, while with 1 and 2 each gets 3.
                if (DisplayMonitor != null
                    && DisplayMonitor.PictureSettingsObj.WBSelection == WhiteBalanceOption.Emulation)
                {
                    int monitorsMatchingWithCAForEmulation = MonitorCollection.Count(m => m.IsMonitorSelected && m.MonitorID == DisplayMonitor.PictureSettingsObj.MonitorIDSelected);
                    var monitorIDSelected = DisplayMonitor.PictureSettingsObj.MonitorIDSelected;
                    if (monitorsMatchingWithCAForEmulation > 0)
                        monitorIDSelected = -1;
                    foreach (var monitor in MonitorCollection.Where(m => m.IsMonitorSelected))
                    {
                        monitor.PictureSettingsObj.MonitorIDSelected = monitorIDSelected;
                    }
                }
            }
        }

        [XmlIgnore]
        public bool IsToolBarExpanded
        {
            get
            {
                // Like IsHDMIBlackLevelChecked, the toolbar flag is read from the configuration
                // file on every get.
                XMLHelper xmlHelper = new XMLHelper();
                xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
                XElement xRoot = XMLHelper.Parse(xmlHelper.XDoc.ToString());
                XElement xElement = XMLHelper.SelectElement(xRoot, StringConstants.CONFIG_TOOLBAR, null);
                isToolBarExpanded = Convert.ToBoolean(XMLHelper.GetAttribute(xElement, StringConstants.CONFIG_TOOLBAR_IS_EXPANDED_ELEMENT));

                return isToolBarExpanded;
            }
            set
            {
                // Writes the flag into the configuration file and saves it before notifying.
                this.isToolBarExpanded = value;

                XMLHelper xmlHelper = new XMLHelper();
                xmlHelper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
                XElement xRoot = XMLHelper.Parse(xmlHelper.XDoc.ToString());
                XElement xElement = XMLHelper.SelectElement(xRoot, StringConstants.CONFIG_TOOLBAR, null);
                XMLHelper.SetAttribute(xElement, StringConstants.CONFIG_TOOLBAR_IS_EXPANDED_ELEMENT, isToolBarExpanded);

                xRoot.Save(xmlHelper.FilePath);

                OnPropertyChanged("IsToolBarExpanded");
            }
        }
    }
}
