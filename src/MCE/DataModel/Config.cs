/*
 * Holds settings defaults: image saving, gain saving and logging all start off and Port starts at
 * 8004. The properties are plain wrappers with no checks, so any int is accepted as the port.
 */
using System;

namespace DorveTra.MCE.DataModel
{
    public class Config
    {
        #region Private Variable
        private bool autoSaveImage = false;
        private bool autoSaveGain = false;
        private bool autoLogging = false;
        private int port = 8004;
        #endregion

        #region Public Member
        public Boolean AutoSaveImage { get { return autoSaveImage; } set { autoSaveImage = value; } }
        public Boolean AutoSaveGain { get { return autoSaveGain; } set { autoSaveGain = value; } }
        public int Port { get { return port; } set { port = value; } }
        public Boolean AutoLogging { get { return autoLogging; } set { autoLogging = value; } }
        #endregion
    }
}
