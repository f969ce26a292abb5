/*
 * Backs a dialog where the user picks one of eight built-in test patterns and draws it on, or
 * clears it from, ACM monitors through WorkflowCLIWrapper.DrawInternalPattern. The instance holds
 * the current choice in patternSelection and MonitorAllSelection, and UpdatePatternImage shows a
 * selected or normal thumbnail for each tile. Applying copies that choice into static fields, so
 * the public static ShowPattern can redraw the last applied pattern without a dialog instance.
 * Removing resets the stored pattern to NONE_PATTERN and sends a blank to the monitors. Target
 * monitors are always ACM and not NotConnected, and in Selected mode must also have
 * IsMonitorSelected set.
 */
using DorveTra.UserControls;
using ACMWorkflowCLIWrapper;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using DorveTra.Common;
using DorveTra.ViewModel.Monitors;

namespace DorveTra.ViewModel
{
    public class InternalPatternView : ViewModelBase
    {
        /// <summary>
        /// Internal pattern selection for multiple monitors.
        /// </summary>
        public bool MonitorAllSelection = false;

        /// <summary>
        /// Converting from MonitorAllSelection to MonitorSelection and
        /// vice versa.
        /// </summary>
        public MonitorsSelection InternalPatternRdBtnMonSel
        {
            // The getter derives the radio-button value from the bool, so it only ever returns All
            // or Selected.
            get
            {
                if (MonitorAllSelection)
                {
                    return MonitorsSelection.All;
                }

                return MonitorsSelection.Selected;
            }
            // Any value other than All clears the flag. Only this setter raises change
            // notification; assigning MonitorAllSelection directly raises none for
            // InternalPatternRdBtnMonSel.
            set
            {
                if (value == MonitorsSelection.All)
                {
                    MonitorAllSelection = true;
                }
                else
                {
                    MonitorAllSelection = false;
                }

                OnPropertyChanged("InternalPatternRdBtnMonSel");
            }
        }

        /// <summary>
        /// The selected internal pattern (one of the predefined internal
        /// patterns).
        /// </summary>
        public INTERNALPATTERNS patternSelection = INTERNALPATTERNS.NONE_PATTERN;

        /// <summary>
        /// Default white internal pattern image.
        /// </summary>
        public readonly BitmapImage ImageDefaultWhite =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_white_nor.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// Each pattern has a normal image (public ImageDefault*) and a selected image (private
        /// imageSel*), and UpdatePatternImage puts one of the two into the matching bound Image*
        /// property; all are loaded per instance from pack URIs, so the PNG files must exist as
        /// application resources at these paths.
        /// </summary>
        private readonly BitmapImage imageSelWhite =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_white_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default black internal pattern image.
        /// </summary>
        public readonly BitmapImage ImageDefaultBlack =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_black_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelBlack =
             new BitmapImage(new Uri("pack://application:,,,/Images/pic_black_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default red internal pattern image.
        /// </summary>        
        public readonly BitmapImage ImageDefaultRed =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_red_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelRed =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_red_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default green internal pattern image.
        /// </summary>                
        public readonly BitmapImage ImageDefaultGreen =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_green_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelGreen =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_green_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default blue internal pattern image.
        /// </summary>                        
        public readonly BitmapImage ImageDefaultBlue =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_blue_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelBlue =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_blue_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default gray 64 internal pattern image.
        /// </summary>                                
        public readonly BitmapImage ImageDefaultGray64 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_64_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelGray64 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_64_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default gray 128 internal pattern image.
        /// </summary>                                        
        public readonly BitmapImage ImageDefaultGray128 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_128_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelGray128 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_128_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Default gray 192 internal pattern image.
        /// </summary>                                                
        public readonly BitmapImage ImageDefaultGray192 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_192_nor.png", UriKind.RelativeOrAbsolute));
        private readonly BitmapImage imageSelGray192 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_192_sel.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Current used image.
        /// </summary>        
        private BitmapImage _imageWhite =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_white_nor.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// The Image* properties are what the tiles bind to; their backing fields start as separate
        /// BitmapImage objects loaded from the same normal-state files as the ImageDefault* fields,
        /// and the first UpdatePatternImage call replaces them with those default instances.
        /// </summary>
        public BitmapImage ImageWhite
        {
            get
            {
                return _imageWhite;
            }
            set
            {
                _imageWhite = value;
                OnPropertyChanged("ImageWhite");
            }
        }

        /// <summary>
        /// Current used image.
        /// </summary>        
        private BitmapImage _imageBlack =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_black_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageBlack
        {
            get
            {
                return _imageBlack;
            }
            set
            {
                _imageBlack = value;
                OnPropertyChanged("ImageBlack");
            }
        }

        /// <summary>
        /// Current used image.
        /// </summary>        
        private BitmapImage _imageRed =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_red_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageRed
        {
            get
            {
                return _imageRed;
            }
            set
            {
                _imageRed = value;
                OnPropertyChanged("ImageRed");
            }
        }

        /// <summary>
        /// Current used image.
        /// </summary>        
        private BitmapImage _imageGreen =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_green_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageGreen
        {
            get
            {
                return _imageGreen;
            }
            set
            {
                _imageGreen = value;
                OnPropertyChanged("ImageGreen");
            }
        }
        /// <summary>
        /// Current used image.
        /// </summary>        
        private BitmapImage _imageBlue =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_blue_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageBlue
        {
            get
            {
                return _imageBlue;
            }
            set
            {
                _imageBlue = value;
                OnPropertyChanged("ImageBlue");
            }
        }

        /// <summary>
        /// Current used image.
        /// </summary>                
        private BitmapImage _imageGray64 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_64_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageGray64
        {
            get
            {
                return _imageGray64;
            }
            set
            {
                _imageGray64 = value;
                OnPropertyChanged("ImageGray64");
            }
        }

        /// <summary>
        /// Current used image.
        /// </summary>                        
        private BitmapImage _imageGray128 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_128_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageGray128
        {
            get
            {
                return _imageGray128;
            }
            set
            {
                _imageGray128 = value;
                OnPropertyChanged("ImageGray128");
            }
        }

        /// <summary>
        /// Current used image.
        /// </summary>                                
        private BitmapImage _imageGray192 =
            new BitmapImage(new Uri("pack://application:,,,/Images/pic_gray_192_nor.png", UriKind.RelativeOrAbsolute));
        public BitmapImage ImageGray192
        {
            get
            {
                return _imageGray192;
            }
            set
            {
                _imageGray192 = value;
                OnPropertyChanged("ImageGray192");
            }
        }

        /// <summary>
        /// Button to apply internal pattern.
        /// </summary>
        private ICommand applyInternalPattern;
        /// <summary>
        /// XmlIgnore makes XmlSerializer skip this ICommand property when an instance is
        /// serialized; the attribute applies to this property only.
        /// </summary>
        [XmlIgnore]
        public ICommand ApplyInternalPattern
        {
            get => applyInternalPattern;

            set => applyInternalPattern = value;
        }

        /// <summary>
        /// Button to remove internal pattern.
        /// </summary>
        private ICommand removeInternalPattern;
        /// <summary>
        /// Like ApplyInternalPattern, its handler expects the InternalPatterndialog itself as the
        /// command parameter.
        /// </summary>
        public ICommand RemoveInternalPattern
        {
            get => removeInternalPattern;

            set => removeInternalPattern = value;
        }

        /// <summary>
        /// Button to cancel.
        /// </summary>
        private ICommand onCancelInternalPatternButton;
        /// <summary>
        /// The cancel handler casts its parameter to Window and closes it without touching any
        /// pattern state.
        /// </summary>
        public ICommand OnCancelInternalPatternButton
        {
            get => onCancelInternalPatternButton;

            set => onCancelInternalPatternButton = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public InternalPatternView()
        {
            // Binding buttons to respective method
            ApplyInternalPattern = new DelegateCommand<object>(ApplyPattern);
            // ApplyPattern is static and takes the state to apply from its parameter rather than
            // from this instance, while RemovePattern is an instance method.
            RemoveInternalPattern = new DelegateCommand<object>(RemovePattern);
            // Cancelling only closes the window; a pattern already drawn stays on the monitors
            // until it is removed.
            OnCancelInternalPatternButton =
                new DelegateCommand<object>(OnCancelInternalPatternButtonClick);
        }

        /// <summary>
        /// Cancel buttons
        /// </summary>        
        private void OnCancelInternalPatternButtonClick(object window)
        {
            (window as Window).Close();
        }

        /// <summary>
        /// Show the selected pattern.
        /// </summary>
        public static void ShowPattern()
        {
            // ShowPattern reads only the static fields set by ApplyPattern, so it draws the last
            // applied pattern regardless of which dialog, if any, is open now.
            WorkflowCLIWrapper workflowObj = WorkflowCLIWrapper.GetInstance();

            // With NONE_PATTERN, which is both the starting value and the value after
            // RemovePattern, the method draws nothing at all.
            if (patternSelectionWhenApplied != INTERNALPATTERNS.NONE_PATTERN)
            {
                // These are the defaults for the call: an enum value not handled by the switch
                // below leaves pattId at 1 and rgbValue at 0.
                int pattId = 1;
                int rgbValue = 0;

                // Each solid pattern maps to its own id with rgbValue 0, while the three gray
                // patterns share id 13 and differ only by the level in rgbValue; for example
                // GRAY128_PATTERN gives pattId 13 and rgbValue 128.
                switch (patternSelectionWhenApplied)
                {
                    case INTERNALPATTERNS.WHITE_PATTERN:
                        pattId = 4;

                        break;
                    case INTERNALPATTERNS.BLACK_PATTERN:
                        pattId = 3;

                        break;
                    case INTERNALPATTERNS.RED_PATTERN:
                        pattId = 5;

                        break;
                    case INTERNALPATTERNS.GREEN_PATTERN:
                        pattId = 6;

                        break;
                    case INTERNALPATTERNS.BLUE_PATTERN:
                        pattId = 7;

                        break;
                    case INTERNALPATTERNS.GRAY64_PATTERN:
                        pattId = 13;
                        rgbValue = 64;

                        break;
                    case INTERNALPATTERNS.GRAY128_PATTERN:
                        pattId = 13;
                        rgbValue = 128;

                        break;
                    case INTERNALPATTERNS.GRAY192_PATTERN:
                        pattId = 13;
                        rgbValue = 192;

                        break;
                }

                // Drawing passes blank as false, the opposite of RemovePattern, which passes true
                // with id 0.
                bool blank = false; // blank; don't need to pass this value when applying the int. pat.
                // The all-or-selected choice comes from the static copy made at apply time, not
                // from the dialog's current radio button.
                if (monitorAllSelectionWhenApplied)
                {
                    foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                    {
                        if (monitor.MonitorType == MonitorTypeEnum.ACM &&
                            monitor.MonitorStatus != Status.NotConnected)
                        {
                            // Monitors are addressed by VideoWallDataIndex; in this branch every
                            // connected ACM monitor gets the pattern, whether or not it is ticked.
                            workflowObj.DrawInternalPattern(
                                monitor.VideoWallDataIndex, pattId, blank, rgbValue);
                        }
                    }
                }
                else
                {
                    foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                    {
                        // This is the same filter as above plus IsMonitorSelected, so an empty
                        // selection draws on no monitor.
                        if (monitor.MonitorType == MonitorTypeEnum.ACM &&
                            monitor.MonitorStatus != Status.NotConnected && monitor.IsMonitorSelected)
                        {
                            workflowObj.DrawInternalPattern(
                                monitor.VideoWallDataIndex, pattId, blank, rgbValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keep track of the selected selection for MonitorAllSelection.
        /// </summary>
        private static bool monitorAllSelectionWhenApplied = false;

        /// <summary>
        /// Keep track of the pattern when the pattern is applied.
        /// </summary>
        private static INTERNALPATTERNS patternSelectionWhenApplied = INTERNALPATTERNS.NONE_PATTERN;

        /// <summary>
        /// Apply the pattern.
        /// </summary>
        private static void ApplyPattern(object p)
        {
            // The parameter must be the InternalPatterndialog whose DataContext is an
            // InternalPatternView; its pattern and its monitor mode are both copied into the
            // statics before ShowPattern runs, so a later ShowPattern call uses the pair exactly
            // as it was when applied.
            patternSelectionWhenApplied = ((p as InternalPatterndialog).DataContext as InternalPatternView).patternSelection;
            monitorAllSelectionWhenApplied = ((p as InternalPatterndialog).DataContext as InternalPatternView).MonitorAllSelection;

            // ShowPattern calls DrawInternalPattern once for each qualifying monitor, and the
            // result of each call is not checked here.
            ShowPattern();
        }

        /// <summary>
        /// Remove the current pattern.
        /// </summary>
        private void RemovePattern(object p)
        {
            // Clearing the stored pattern first means a later ShowPattern call draws nothing until
            // a new pattern is applied.
            patternSelectionWhenApplied = INTERNALPATTERNS.NONE_PATTERN;
            monitorAllSelectionWhenApplied =
                ((p as InternalPatterndialog).DataContext as InternalPatternView).MonitorAllSelection;

            WorkflowCLIWrapper workflowObj = WorkflowCLIWrapper.GetInstance();
            // Removal sends blank as true, with pattern id 0 and level 0, to each target monitor.
            bool blank = true;
            int pattId = 0;
            int rgbValue = 0;
            // The target set is chosen from this instance's MonitorAllSelection: either every
            // connected ACM monitor, or only the connected ACM monitors with IsMonitorSelected.
            if (MonitorAllSelection)
            {
                foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    if (monitor.MonitorType == MonitorTypeEnum.ACM &&
                        monitor.MonitorStatus != Status.NotConnected)
                    {
                        workflowObj.DrawInternalPattern(monitor.VideoWallDataIndex, pattId, blank, rgbValue);
                    }
                }
            }
            else
            {
                foreach (MonitorInfoModel monitor in LFDSettingsModel.Current.MonitorCollection)
                {
                    if (monitor.MonitorType == MonitorTypeEnum.ACM &&
                        monitor.MonitorStatus != Status.NotConnected && monitor.IsMonitorSelected)
                    {
                        workflowObj.DrawInternalPattern(monitor.VideoWallDataIndex, pattId, blank, rgbValue);
                    }
                }
            }
        }

        /// <summary>
        /// Update the pattern image.
        /// </summary>
        public void UpdatePatternImage()
        {
            // Default pattern image for all pattern
            ImageWhite = ImageDefaultWhite;
            // Every tile is reset to its normal image before the switch, so a tile highlighted by
            // an earlier selection loses its highlight; each assignment raises a change
            // notification.
            ImageBlack = ImageDefaultBlack;
            ImageRed = ImageDefaultRed;
            ImageGreen = ImageDefaultGreen;
            ImageBlue = ImageDefaultBlue;
            ImageGray64 = ImageDefaultGray64;
            ImageGray128 = ImageDefaultGray128;
            ImageGray192 = ImageDefaultGray192;

            // Only the tile matching patternSelection gets its selected image; NONE_PATTERN, or
            // any value not listed, leaves all eight tiles in the normal state.
            switch (patternSelection)
            {
                case INTERNALPATTERNS.WHITE_PATTERN:
                    ImageWhite = imageSelWhite;

                    break;
                case INTERNALPATTERNS.BLACK_PATTERN:
                    ImageBlack = imageSelBlack;

                    break;
                case INTERNALPATTERNS.RED_PATTERN:
                    ImageRed = imageSelRed;

                    break;
                case INTERNALPATTERNS.GREEN_PATTERN:
                    ImageGreen = imageSelGreen;

                    break;
                case INTERNALPATTERNS.BLUE_PATTERN:
                    ImageBlue = imageSelBlue;

                    break;
                case INTERNALPATTERNS.GRAY64_PATTERN:
                    ImageGray64 = imageSelGray64;

                    break;
                case INTERNALPATTERNS.GRAY128_PATTERN:
                    ImageGray128 = imageSelGray128;

                    break;
                case INTERNALPATTERNS.GRAY192_PATTERN:
                    ImageGray192 = imageSelGray192;

                    break;
            }
        }
    }
}
