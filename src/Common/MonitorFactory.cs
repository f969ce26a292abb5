/*
 * Chooses the concrete monitor model for a video-wall slot and puts it in the shared monitor
 * collection in place of the existing entry. DetermineModel drives the flow. It looks up the
 * current entry by video-wall index and asks the hardware wrapper for board and platform data
 * through FindSeriesNameC4Data. It also asks the lfdconfig.xml lookup in FindSeriesName for a
 * series by model code and name, then getNonACMMonitor turns those strings into a model class.
 * ReplicateMonitor carries layout and connection settings over, and the swap runs on the UI
 * dispatcher. Series found only through the hardware data also get their calibration ranges
 * rewritten.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Windows;

using DorveTra.ViewModel.Monitors;
using DorveTra.Calibration;
using DorveTra.ViewModel;

namespace DorveTra.Common
{
    // Factory to deteremine correct Monitor type, and copy state from the Default monitor class
    public abstract class MonitorFactory
    {
        /// <summary>
        /// Returns the monitor now held at videoWallIndex. A disconnected slot is reset and its
        /// entry is kept. An ACM slot keeps its entry when that entry is already of ACM type. Every
        /// other connected case builds a new model. Dispatcher.Invoke runs the delegate
        /// synchronously on the UI thread, so detectedMonitor is assigned before Invoke returns.
        /// </summary>
        public static MonitorInfoModel DetermineModel(bool isACM, int videoWallIndex, bool isConnected, string modelName, int modelCode)
        {
            var oldMonitor = GetMonitorFromVWIndex(videoWallIndex);

            if (!isConnected)
            {
                oldMonitor.ResetMonitor();
                return oldMonitor;
            }
            // A slot that reports as connected again is marked Connected before its type is
            // decided.
            if (oldMonitor.MonitorStatus == Status.NotConnected)
            {
                oldMonitor.MonitorStatus = Status.Connected;
            }

            MonitorInfoModel detectedMonitor = null;

            if (isACM)
            {
                if (oldMonitor.MonitorType == MonitorTypeEnum.ACM)
                {
                    detectedMonitor = oldMonitor;
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(
                        delegate()
                        {
                            detectedMonitor = new ACMMonitorInfoModel();
                            ReplicateMonitor(oldMonitor, detectedMonitor);
                            // Replacing by index keeps the new model at the same position in the
                            // collection as the entry it replaces.
                            LFDSettingsModel.Current.MonitorCollection[LFDSettingsModel.Current.MonitorCollection.IndexOf(oldMonitor)] = detectedMonitor;
                        }
                    );
                }

            }
            else //NonACM
            {
                Application.Current.Dispatcher.Invoke(
                    delegate()
                    {
                        // Hardware data decides first. When the board reports the ACM type, the
                        // config file only chooses between an ACM model (no series found for the
                        // code and name) and a generic non-ACM model. Otherwise the per-series
                        // classes are chosen.
                        string newSerName = FindSeriesNameC4Data(videoWallIndex);
                        if (newSerName == "ACMTYPE")
                        {
                            string model = FindSeriesName(modelCode, modelName);
                            if (model == string.Empty)
                            {
                                detectedMonitor = new ACMMonitorInfoModel();
                            }
                            else
                            {
                                detectedMonitor = new NonACMMonitorInfoModel(videoWallIndex);
                            }
                        }
                        else
                        {
                            detectedMonitor = getNonACMMonitor(videoWallIndex, modelName, modelCode, newSerName);
                        }
                        ReplicateMonitor(oldMonitor, detectedMonitor);
                        LFDSettingsModel.Current.MonitorCollection[LFDSettingsModel.Current.MonitorCollection.IndexOf(oldMonitor)] = detectedMonitor;
                    }
                );

            }

            oldMonitor = null;
            return detectedMonitor;
        }

        /// <summary>
        /// Prefers the series from lfdconfig.xml and falls back to the hardware-derived name when
        /// the file yields none. Fine-tune ranges are overwritten only in that fallback case, so
        /// models matched through the file are left with their own ranges.
        /// </summary>
        private static NonACMMonitorInfoModel getNonACMMonitor(int videoWallDataIndex, string modelName, int id, string c4seriesname)
        {
            NonACMMonitorInfoModel monitorinfo = null;
            string ser = FindSeriesName(id, modelName);
            Logger.Log("Model Name:" + modelName + ", C4 Series Name:" + c4seriesname + ", Series Name:" + ser, LoggingType.Info);
            bool isC4SeriesUsed = false;
            if (ser == string.Empty)
            {
                ser = c4seriesname;
                isC4SeriesUsed = true;
            }

            // Any series string not listed here yields the generic non-ACM model, including the
            // empty string when both lookups fail.
            switch (ser)
            {
                case "GENOA":
                    monitorinfo = new GenoaMonitorInfo(videoWallDataIndex);
                    break;
                case "MSTAR":
                    monitorinfo = new MStarMonitorInfo(videoWallDataIndex);
                    break;
                case "ST(MARS)":
                    monitorinfo = new ST_MarsMonitorInfo(videoWallDataIndex);
                    break;
                case "FUTUREMARS":
                    // This check reads the monitor currently in the collection at the index. That
                    // is still the old entry, because DetermineModel swaps the collection entry
                    // only after this method returns.
                    monitorinfo = (CalibrationMethods.DetermineIfFutureMarsModel(GetMonitorFromVWIndex(videoWallDataIndex)) )? (NonACMMonitorInfoModel)(new FutureMarsMonitorInfo(videoWallDataIndex)) : 
                                                                                    new NonACMMonitorInfoModel(videoWallDataIndex);

                    break;
                case "GOLFS2014":
                    monitorinfo = new GolfS2014MonitorInfo(videoWallDataIndex);
                    break;
                case "NOVATEK2014":
                    monitorinfo = new Novatek2014MonitorInfo(videoWallDataIndex);
                    break;
                case "NOVATEK":
                    monitorinfo = new NovatekMonitorInfo(videoWallDataIndex);
                    break;
                case "HAWKTIZEN":
                // Both series strings map to the same model class.
                case "KANTM":
                    monitorinfo = new HawkTizenMonitorInfo(videoWallDataIndex);
                    break;
                default:
                    Logger.Log("getNonACMMonitor:creating default monitor.", LoggingType.Info);
                    monitorinfo = new NonACMMonitorInfoModel(videoWallDataIndex);
                    break;
            }

            if (isC4SeriesUsed)
            {
                monitorinfo = UpdateFineTuneRange(monitorinfo, c4seriesname);
            }
            return monitorinfo;
        }
        /// <summary>
        /// Starts from gain -128 to 127 and brightness 0 to 255, then overrides them per series.
        /// The same gain bounds go to R, G and B. For example, the four series in the 0-to-255 gain
        /// group get gain 0..255 and keep brightness 0..255. An unlisted name, including empty,
        /// keeps all defaults.
        /// </summary>
        private static NonACMMonitorInfoModel UpdateFineTuneRange(NonACMMonitorInfoModel monitorinfo, string seriesname)
        {
            int _16bitgainmax = 127;
            int _16bitgainmin = -128;
            int _16bitbrightnessmin = 0;
            int _16bitbrightnessmax = 255;
            switch (seriesname)
            {
                // Only this group changes the brightness range, to -100..100, together with gain
                // 0..200.
                case "ST(MARS)":
                case "FUTUREMARS":
                    _16bitgainmin = 0;
                    _16bitgainmax = 200;
                    _16bitbrightnessmin = -100;
                    _16bitbrightnessmax = 100;
                    break;
                case "GOLFS2014":
                case "MSTAR":
                case "HAWKTIZEN":
                case "KANTM":
                    _16bitgainmin = 0;
                    _16bitgainmax = 255;
                    break;
                case "NOVATEK2014":
                    _16bitgainmin = -50;
                    _16bitgainmax = 50;
                    break;
                default:
                    break;
            }

            monitorinfo.PictureSettingsObj.MaxManualCalibrationR = _16bitgainmax;
            monitorinfo.PictureSettingsObj.MaxManualCalibrationG = _16bitgainmax;
            monitorinfo.PictureSettingsObj.MaxManualCalibrationB = _16bitgainmax;
            monitorinfo.PictureSettingsObj.MinManualCalibrationR = _16bitgainmin;
            monitorinfo.PictureSettingsObj.MinManualCalibrationG = _16bitgainmin;
            monitorinfo.PictureSettingsObj.MinManualCalibrationB = _16bitgainmin;
            monitorinfo.PictureSettingsObj.MinBrightness = _16bitbrightnessmin;
            monitorinfo.PictureSettingsObj.MaxBrightness = _16bitbrightnessmax;
            Logger.Log("Finetune Range: Min Gain:" + _16bitgainmin + ",Max Gain:" + _16bitgainmax, LoggingType.Info);
            return monitorinfo;
        }
        /// <summary>
        /// Maps the board data reported for video-wall index id to a series string. The result is
        /// empty when the call reports failure, the platform code is unlisted, or the wrapper
        /// throws.
        /// </summary>
        public static string FindSeriesNameC4Data(int id)
        {
            string seriesName = string.Empty;
            try
            {
                VideoWallUtilityCLIWrapper.CVideoWallUtility MSPUtilityObj = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
                bool isMDC = false;
                int board_type = 0;
                int framework = 0;
                int c4_platform = 0;
                int result = MSPUtilityObj.GetC4CmdData(id, ref isMDC, ref board_type, ref framework, ref c4_platform);
                // The wrapper returns an int status, and any nonzero value counts as success.
                if (Convert.ToBoolean(result))
                {
                    switch (board_type)
                    {
                        case 1: //ACM
                            seriesName = "ACMTYPE";
                            break;
                        case 0://MDC
                        case 2://MSPC
                        default:
                            // For every board type other than 1, framework 1 overrides the
                            // platform code. For example, board 2, framework 1 and platform 3
                            // still give "FUTUREMARS".
                            if (framework == 1)
                            {
                                seriesName = "FUTUREMARS";
                            }
                            else
                            {
                                // Several platform codes share one series. For example, 7 and 8
                                // give the same name, and 1, 4, 5, 17 and 18 all give
                                // "FUTUREMARS".
                                switch (c4_platform)
                                {
                                    case 3:
                                        seriesName = "GENOA";
                                        break;
                                    case 0:
                                    case 16:
                                        seriesName = "MSTAR";
                                        break;
                                    case 2:
                                        seriesName = "ST(MARS)";
                                        break;
                                    case 7:
                                    case 8:
                                        seriesName = "GOLFS2014";
                                        break;
                                    case 19:
                                    case 21: 
                                        seriesName = "HAWKTIZEN";
                                        break;
                                    case 6:
                                    case 9:
                                    case 20:
                                        seriesName = "NOVATEK";
                                        break;
                                    case 1:
                                    case 4:
                                    case 5:
                                    case 17:
                                    case 18:
                                        seriesName = "FUTUREMARS";//All ST(Mars)
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                seriesName = string.Empty;
            }
            return seriesName;
        }

        /// <summary>
        /// Reloads lfdconfig.xml from the application folder on each call, with DTDs ignored and no
        /// resolver. It keeps model elements whose Id attribute, parsed as hexadecimal, equals id,
        /// so "1A" matches id 26.
        /// </summary>
        public static string FindSeriesName(int id, string modelName)
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lfdconfig.xml");
                XDocument xmlDoc;
                using (var reader = XmlReader.Create(filePath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    xmlDoc = XDocument.Load(reader);
                }
                var allModels = xmlDoc.Descendants("LFDConfiguration").Descendants("Series").Descendants("Models");
                var models = allModels.Where(e => e.Attribute("Id") != null && Convert.ToUInt32(e.Attribute("Id").Value.ToString(), 16) == id).ToList();
                XElement model = null;
                // Several elements sharing one code are told apart by their Name attribute. A
                // single match is used whatever its Name.
                if (models.Count() > 1)
                {
                    model = models.FirstOrDefault(e => (string)e.Attribute("Name") == modelName);
                }
                else if (models.Count() == 1)
                {
                    model = models[0];
                }
                else
                {
                    return string.Empty;
                }

                string seriesName = string.Empty;
                // The series name is the Name attribute of the element two levels above the
                // matched one. A missing attribute gives the empty string.
                var series = model.Parent.Parent.Attribute("Name");
                if (series != null)
                {
                    seriesName = series.Value.ToString();
                }

                return seriesName;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the first entry with that video-wall index, or null when no entry has it.
        /// </summary>
        public static MonitorInfoModel GetMonitorFromVWIndex(int i)
        {
            var model = LFDSettingsModel.Current.MonitorCollection.FirstOrDefault(m => m.VideoWallDataIndex == i);
            return model;
        }

        /// <summary>
        /// Copies identity, layout and grid settings so the new model takes the old one's place on
        /// the wall. Connection data follows the copied cable type: IP for RJ45, Port for RS232,
        /// and neither for any other cable.
        /// </summary>
        private static void ReplicateMonitor(MonitorInfoModel sourceMonitor, MonitorInfoModel targetMonitor)
        {
            targetMonitor.VideoWallDataIndex = sourceMonitor.VideoWallDataIndex;
            targetMonitor.VirtualScreenRect = sourceMonitor.VirtualScreenRect;
            targetMonitor.MonitorID = sourceMonitor.MonitorID;
            targetMonitor.GridPosition = sourceMonitor.GridPosition;
            targetMonitor.IsMonitorSelected = sourceMonitor.IsMonitorSelected;
            targetMonitor.Cable = sourceMonitor.Cable;
            targetMonitor.Rows = sourceMonitor.Rows;
            targetMonitor.Cols = sourceMonitor.Cols;
            targetMonitor.BorderSize = sourceMonitor.BorderSize;
            switch (targetMonitor.Cable)
            {
                case CableType.RJ45:
                    targetMonitor.IP = sourceMonitor.IP;
                    break;
                case CableType.RS232:
                    targetMonitor.Port = sourceMonitor.Port;
                    break;
                default:
                    break;
            }
        }
    }
}
