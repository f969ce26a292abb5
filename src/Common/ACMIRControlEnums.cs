/*
 * Holds the infrared remote control's on/off state and its key identifiers.
 */
namespace DorveTra.Common
{
    public enum IRControlState
    {
        Inactive,
        Active
    }

    public enum REMOTEKEYS
    {
        /// <summary>
        /// Implicit values run from HOMEKEY = 0 to INFOKEY = 8, in the order declared.
        /// </summary>
        HOMEKEY, UPKEY, MENUKEY, LEFTKEY, OKKEY, RIGHTKEY, RETURNKEY, DOWNKEY, INFOKEY
    }
}
