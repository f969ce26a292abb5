/*
 * Holds the program's fixed text in static read-only fields: XML configuration element and
 * attribute names, user-facing message and caption texts, numeric format patterns,
 * monitor-information key names, and the file names the update flow needs. Most fields are plain
 * literals. LOG_FILE_PATH is instead computed once at type initialization and may create a folder
 * on disk, MAX_MONITOR_EXCEEDED_WARNING is built from NumericConstants, and DEFAULT_DISPLAY_MODE
 * is an int. UIHelpers reads several of these, including HELP_FILE_NAME, the message box texts and
 * the ApplicationUpdaterStrings values.
 */
using System.Reflection;
using System.IO;
using System;
namespace DorveTra.Common
{
    /// <summary>
    /// Sealed and given only a private constructor, so it cannot be instantiated or subclassed and
    /// acts purely as a holder for static fields.
    /// </summary>
    public sealed class StringConstants
    {
        private StringConstants()
        {
            // empty private constructor for FxCop fix
        }

        // Config element tags
        public static readonly string CHECK_FOR_UPDATE_ELEMENT = "CheckForUpdates";

        /// <summary>
        /// The Run names pair with the setting names that follow them, such as RunAutoSetId with
        /// AutoSetId and RunGammaVerification with GammaVerification; renaming a value changes the
        /// element name that configuration code looks for.
        /// </summary>
        public static readonly string CONFIG_SHOULD_RUN_AUTOSET_ID_ELEMENT = "RunAutoSetId";
        public static readonly string CONFIG_AUTOSETID_ELEMENT = "AutoSetId";

        public static readonly string CONFIG_GAMMAVERIFICATION_ELEMENT = "GammaVerification";

        public static readonly string CONFIG_SHOULD_RUN_GAMMAVERIFICATION_ELEMENT = "RunGammaVerification";

        public static readonly string CONFIG_PICTUREMODE_ELEMENT = "PictureModeSettings";
        public static readonly string CONFIG_PICTUREMODE_SETTINGS_ELEMENT = "ModeGeneralSettings";

        public static readonly string CONFIG_MAX_DEGREE_OF_PARALLELISM_ELEMENT = "MaxDegreeOfParallelism";
        public static readonly string CONFIG_HDMI_BLACK_LEVEL_IS_CHECKED_ELEMENT = "IsChecked";

        public static readonly string CONFIG_TOOLBAR_IS_EXPANDED_ELEMENT = "IsExpanded";

        public static readonly string CONFIG_UNIFORMITY_ELEMENT = "UniformitySettings";
        public static readonly string CONFIG_UNIFORMITY_VER_ATTRIB = "UseVerification";
        public static readonly string CONFIG_UNIFORMITY_PROCEED_ATTRIB = "ProceedManual";

        public static readonly string CONFIG_LOGGING = "Logging";
        public static readonly string CONFIG_SHOULD_LOG_ELEMENT = "Log";

        public static readonly string CONFIG_FILE = "ColorExpert_Config.xml";

        public static readonly string CONFIG_CONFIGURATION = "Configurations";
        public static readonly string CONFIG_UPDATECONFIG = "UpdateConfig";
        public static readonly string CONFIG_VERIFY_LICENSE = "VerifyLicense";
        public static readonly string CONFIG_USE_NUC_DELTAE_YRATIO = "NUCDeltaEYRatio";

        public static readonly string CONFIG_UPDATE_MONITOR = "UpdateMonitor";
        public static readonly string CONFIG_HDMI_BLACK_LEVEL = "HDMIBlackLevel";


        public static readonly string CONFIG_TOOLBAR = "ToolBar";
        /// <summary>
        /// Unlike the single names above, these two are slash-separated paths that begin at
        /// Configurations and pass through NUCDeltaEYRatio, the values of CONFIG_CONFIGURATION and
        /// CONFIG_USE_NUC_DELTAE_YRATIO, so renaming either of those elements means updating these
        /// paths as well.
        /// </summary>
        public static readonly string CONFIG_NUC_DELTAE = "Configurations/NUCDeltaEYRatio/UseNUCDeltaERatio";
        public static readonly string CONFIG_NUC_YRATIO = "Configurations/NUCDeltaEYRatio/Y_Ratio";
        public static readonly string CONFIG_GAMMA_DEFAULT = "GammaDefault";
        public static readonly string CONFIG_GAMMA_VALUE_ELEMENT = "Value";

        /// <summary>
        /// UIHelpers.UpdateCompleted shows this with the Warning caption below, and only when
        /// UIHelpers.IsCheckForUpdate is false; any answer other than Yes leaves the program
        /// running.
        /// </summary>
        public static readonly string MSGBOX_TXT_CLOSE_CURR_PROG = "This action will close the current program. Do you want to continue?";
        public static readonly string MSGBOX_WARNING_TXT = "Warning";

        /// <summary>
        /// The lambda is invoked once during type initialization, so the folder check and possible
        /// creation happen on or before the first access to any static field of this class, not
        /// when the log is first written.
        /// </summary>
        public static readonly string LOG_FILE_PATH = (new Func<string>(()=>
        {
            string strFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string b = "file:\\";
            // Only a directory string that starts with the file:\ prefix has that prefix stripped,
            // gets a Result subfolder created and gets the log name appended, e.g. file:\C:\App
            // becomes C:\App\Result\ACMLogs.txt.
            if (strFilePath.StartsWith(b))
            {
                strFilePath = strFilePath.Substring(b.Length, strFilePath.Length - b.Length);
                strFilePath = strFilePath + @"\Result";
                if (!System.IO.Directory.Exists(strFilePath))
                {
                    // This runs inside a static initializer, so an I/O failure here surfaces as a
                    // TypeInitializationException on the first use of StringConstants.
                    System.IO.Directory.CreateDirectory(strFilePath);
                }

                strFilePath = strFilePath + "\\ACMLogs.txt";
            }
            // Without the prefix the directory string is returned as it is, with no Result folder
            // and no log file name.
            return strFilePath;
        })).Invoke();

        public static readonly string APP_ALREADY_RUNNING = "Application DorveTra is already running.";
        public static readonly string APP_LOAD_ERROR = "Some exception occured while loading the app. Please check your system configuration.";
        public static readonly string ERROR_TEXT = "Error";
        public static readonly string SAVE_DATA_PROMPT = "The changes you made will be lost? Do you want to continue?";
        public static readonly string SAVE_DATA_PROMPT_ON_CLOSE = "The changes you made will be lost? Do you want to save?";
        public static readonly string CLOSE_WARNING = "The changes you made will be lost. Do you want to save changes before closing?";
        public static readonly string SAVE_ON_NEW_WARNING = "Changes have been made to existing connection. Do you wish to save the changes before creating new connection?";
        public static readonly string SAVE_ON_OPEN_WARNING = "Changes have been made to existing connection. Do you wish to save the changes before opening an existing connection?";
        public static readonly string NOT_ENOUGH_SPACE_ON_DISK = "There is no enough space on disk to save";
        public static readonly string NO_CALIBRATOR_DETECTED = "No Calibrators detected.";
        public static readonly string SENSOR_MEASUREMENT_FAILED = "Sensor measurement failed.";
        public static readonly string FT_DEFAULT_TEXT = "This menu clear all of the Calibration data from the monitors. All settings except Calibration maintains the previous value.";
        public static readonly string FT_SEVERAL_MONITOR_WARNING = "Select only one monitor you want to fine-tune manually. Now several monitors are selected on the right area";
        public static readonly string FT_NO_MONITOR_WARNING = "Select only one monitor you want to fine-tune manually. Now no monitor is selected on the right area";
        /// <summary>
        /// The text is concatenated at type initialization, so the count it shows is whatever
        /// NumericConstants.MAX_POSSIBLE_MONITORS holds at that moment.
        /// </summary>
        public static readonly string MAX_MONITOR_EXCEEDED_WARNING = "There can't be more than " + NumericConstants.MAX_POSSIBLE_MONITORS.ToString() + " LFDs on video wall.";

        public static readonly string USER_DEFINED = "User Defined";
        /// <summary>
        /// Custom numeric format patterns for ToString; each zero forces a digit and the value is
        /// rounded to that many places, e.g. 1.23456 gives 1.2346 with this pattern and 1.2 with
        /// the one-place pattern.
        /// </summary>
        public static readonly string FOUR_DECIMAL_PLACES_FORMAT = "0.0000";
 
        public static readonly string THREE_DECIMAL_PLACES_FORMAT = "0.000";
        public static readonly string TWO_DECIMAL_PLACES_FORMAT = "0.00";
        public static readonly string ONE_DECIMAL_PLACE_FORMAT = "0.0";

        public static readonly string UNIQUE_STRING_TOKEN = " ";
        public static readonly int DEFAULT_DISPLAY_MODE = -1;
    
        /// <summary>
        /// UIHelpers.launch_UserGuide looks for this file in a HelpFiles folder beside the
        /// executing assembly.
        /// </summary>
        public static readonly string HELP_FILE_NAME = "Color Expert_UserGuide.pdf";

        // Key string constants
        public static readonly string P_MONITOR_INFO_CABLE = "Cable";
        public static readonly string P_MONITOR_INFO_CALIB_OBJ = "CalibrationObj";
        public static readonly string P_MONITOR_INFO_FINETUNE_OBJ = "FineTuneObj";
        public static readonly string P_MONITOR_INFO_FIRMWARE_CODE = "FirmwareCode";
        public static readonly string P_MONITOR_INFO_GRID_POS = "GridPosition";
        public static readonly string P_MONITOR_INFO_IP = "IP";
        public static readonly string P_MONITOR_INFO_IR_CONTROL = "IRControl";
        public static readonly string P_MONITOR_INFO_IS_MONTR_SELECTD = "IsMonitorSelected";
        public static readonly string P_MONITOR_INFO_IS_MUTE = "IsMute";
        public static readonly string P_MONITOR_INFO_LFD_PROP_TEXT = "LFDPropertyText";
        public static readonly string P_MONITOR_INFO_MODEL_CODE = "ModelCode";
        public static readonly string P_MONITOR_INFO_MODEL_NAME = "ModelName";
        public static readonly string P_MONITOR_INFO_MONTR_ID = "MonitorID";
        public static readonly string P_MONITOR_INFO_MONTR_STTNGS_TEXT = "MonitorSettingsText";
        public static readonly string P_MONITOR_INFO_MONTR_STATUS = "MonitorStatus";
        public static readonly string P_MONITOR_INFO_MONTR_TXT_VSBL = "MonitorTextVisible";
        public static readonly string P_MONITOR_INFO_MNTR_TYPE = "MonitorType";
        public static readonly string P_MONITOR_INFO_OCTET1 = "Octet1";
        public static readonly string P_MONITOR_INFO_OCTET2 = "Octet2";
        public static readonly string P_MONITOR_INFO_OCTET3 = "Octet3";
        public static readonly string P_MONITOR_INFO_OCTET4 = "Octet4";

        public static readonly string P_MONITOR_INFO_PIC_STTNGS_OBJ = "PictureSettingsObj";
        public static readonly string P_MONITOR_INFO_PORT = "Port";
        public static readonly string P_MONITOR_INFO_POWER_MODE = "PowerMode";
        public static readonly string P_MONITOR_INFO_POWER_ON_DLY = "PowerOnDelay";
        public static readonly string P_MONITOR_INFO_SERIAL_NUM = "SerialNum";
        public static readonly string P_MONITOR_INFO_SOURCE = "Source";
        public static readonly string P_MONITOR_INFO_VW_DATA_IDX = "VideoWallDataIndex";
        public static readonly string P_MONITOR_INFO_VRTL_SCRN_RECT = "VirtualScreenRect";
        public static readonly string P_MONITOR_INFO_VOLUME = "Volume";
    }

   
    /// <summary>
    /// UIHelpers.UpdateCompleted uses these names as follows: the updater's file name is joined to
    /// the program folder, the main file name becomes MainApplicationExecutablePath, and the
    /// silent-mode switches become the installer's CommandLineArguments.
    /// </summary>
    public static class ApplicationUpdaterStrings
    {
        public static readonly string MAIN_APP_EXE_PATH = "AlbeRex.exe";
        public static readonly string UPDATER_APP_PATH = "ACMApplicationUpdater.exe";
        /// <summary>
        /// Begins with a space, so appending it directly to an executable path gives a separated
        /// argument list.
        /// </summary>
        public static readonly string INSTALLSHIELD_SILENT_MODE = " /s /v/qn";
    }

   

   
}
