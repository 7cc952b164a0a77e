/*
 * Exposes the native EllipticLabsAPI.dll to managed code as static extern methods, each returning
 * the native int result. Initialize hands native code two delegates as function pointers, through
 * which it reports taps and sensor state changes.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace EllipticLabsLibrary
{
    public class EllipticLabsPRCInterop 
    {
        #region enum

        /// <summary>
        /// Native code reports states as plain integers, so these implicit values, READY 0 through
        /// ERROR 5, must match its numbering.
        /// </summary>
        public enum ELABS_SENSOR_STATE
        {
            SENSOR_STATE_READY = 0,
            SENSOR_STATE_NOT_AVAILABLE,
            SENSOR_STATE_NO_DATA,
            SENSOR_STATE_INITIALIZING,
            SENSOR_STATE_ACCESS_DENIED,
            SENSOR_STATE_ERROR
        }

        #endregion

        #region delegate

        public delegate void CallbackType_ElabsTapEvent();
        internal static EllipticLabsSensor _context;

        public delegate void CallbackType_ElabsSensorStateChanged(
            ELABS_SENSOR_STATE state
            );

        #endregion

        #region DLLImport

        [DllImport("EllipticLabsAPI.dll")]
        public static extern int GetLastRpcStatus();

        /// <summary>
        /// The passed delegates must stay reachable from managed code for as long as native code
        /// may call them.
        /// </summary>
        [DllImport("EllipticLabsAPI.dll")]
        public static extern int Initialize(
            [MarshalAs(UnmanagedType.FunctionPtr)] CallbackType_ElabsTapEvent onTap,
            [MarshalAs(UnmanagedType.FunctionPtr)] CallbackType_ElabsSensorStateChanged onStateChg);

        [DllImport("EllipticLabsAPI.dll")]
        public static extern int Close();

        [DllImport("EllipticLabsAPI.dll")]
        public static extern int Start();

        [DllImport("EllipticLabsAPI.dll")]
        public static extern int Stop();

        /// <summary>
        /// The array goes across as a pointer, so len, which tells native code how many bytes to
        /// use, should not exceed data.Length.
        /// </summary>
        [DllImport("EllipticLabsAPI.dll")]
        public static extern int PassDataFromDevice(
            byte[] data, 
            int len);

        [DllImport("EllipticLabsAPI.dll")]
        public static extern int DebugSimulationMode(
            bool enable);

        /// <summary>
        /// The caller owns the buffer: create a StringBuilder with capacity of at least
        /// charsAllocated, for example 64 and 64, for the ANSI version text.
        /// </summary>
        [DllImport("EllipticLabsAPI.dll",
           CharSet = CharSet.Ansi)]
        public static extern int GetServiceVersion(
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder versionString,
            int charsAllocated);
        #endregion

        #region Callbacks
        private static void Callback_ElabsTapEvent()
        {

        }

        private static void Callback_ElabsSensorStateChanged(ELABS_SENSOR_STATE state)
        {
        }
        #endregion
    }
}
