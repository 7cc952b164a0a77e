/*
 * Wraps a tap sensor reached through RPC interop calls and tracks its two-step lifecycle,
 * initialize then start, each as an OpState guarded by a lock on this object. Open initializes
 * with two callback delegates and then runs OpStart, which calls Start and then checks the service
 * version. Close runs OpStop before the interop Close. Native callbacks and every lifecycle change
 * queue work on the thread pool, where a six-flag snapshot is compared with the last one and
 * OnStateChanged is raised only when it differs. Taps are forwarded to OnTapEvent only while both
 * steps are Yes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Brimerix.UiCommon;
using static EllipticLabsLibrary.EllipticLabsPRCInterop;

namespace EllipticLabsLibrary
{
    public class EllipticLabsSensor : IDisposable
    {
        /// <summary>
        /// Used only in log messages, to name the service that must be running or restarted.
        /// </summary>
        public const string EllipticLabsWinSvcName = "Elabs AI Virtual Tap-to-connect API Service";
        /// <summary>
        /// Major version the service must report; GetVersion accepts "1000.2.3" but rejects
        /// "10001.0" because the required prefix includes the dot, "1000.".
        /// </summary>
        public const string SVC_VERSION_MJR = "1000";
        #region Enums

        /// <summary>
        /// Coarse view of the last sensor state pushed by the service, mapped in
        /// GetLastServiceState.
        /// </summary>
        public enum ServiceState
        {
            OK,
            Error,
            Pending,
        };

        /// <summary>
        /// Lifecycle of one step (initialize or start); Closing is held only while Stop is in
        /// progress, and Disposed is reported by the property getters whenever _stateDisposed is
        /// set, whatever the backing value.
        /// </summary>
        enum OpState
        {
            Yes,
            No,
            Fail,
            Closing,
            Disposed
        };
        #endregion

        // this is here so we can update UI when any state variable in this class changed
        private class StateSnapshotForOnStateChanged
        {
            /// <summary>
            /// Order matters: Equals compares by index, so UpdateComponentState must always add the
            /// same flags in the same order.
            /// </summary>
            public List<bool> _stateValues = new List<bool>();
            public void Add(bool value)
            {
                _stateValues.Add(value);
            }

            public override bool Equals(object obj)
            {
                // A null argument fails this pattern, so the first comparison against an unset
                // _lastComponentState always reports a change.
                if (!(obj is StateSnapshotForOnStateChanged that))
                {
                    return(false);
                }

                if(that._stateValues.Count != this._stateValues.Count) // just precaution lists should always be with the same size
                {
                    Logger.Log(level_enum.err, "List has different length. This is not expected");
                    return false;
                }

                for (int i = 0; i < _stateValues.Count; i++)
                {
                    if(that._stateValues[i] != this._stateValues[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// True only when every recorded flag is true; an empty list yields true.
            /// </summary>
            public bool OK
            {
                get
                {
                    foreach (bool stateValue in _stateValues)
                    {
                        if (stateValue == false)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
        }

        #region Members
        private bool _stateDisposed = false;
        /// <summary>
        /// Written by HandleStateChange from the service callback and read by GetLastServiceState
        /// and UpdateComponentState.
        /// </summary>
        private ELABS_SENSOR_STATE lastElabsSensorState;
        /// <summary>
        /// Set by OpStart when Start returns access denied, and cleared at the start of each
        /// OpStart.
        /// </summary>
        private bool _needToRestartTheService = false;
        /// <summary>
        /// Set by GetVersion when the reported version lacks the required major prefix; OpStart
        /// treats it as a failed start.
        /// </summary>
        private bool _incompatibleServiceVersion = false;

        /// <summary>
        /// The callback delegates are kept in fields so the same instances stay alive with this
        /// object after being passed to Initialize.
        /// </summary>
        private CallbackType_ElabsTapEvent _onTap;
        private CallbackType_ElabsSensorStateChanged _onStateChg;
        private OpState _intenInitialized = OpState.No;
        private OpState _intenStarted = OpState.No;
        /// <summary>
        /// Getter and setter take the lock themselves; since Monitor locks are reentrant, callers
        /// already holding lock(this) can use them without deadlock.
        /// </summary>
        private OpState _Initialized {
            get {
                lock (this)
                {
                    return _stateDisposed ? OpState.Disposed : _intenInitialized;
                }
            }
            set {
                lock (this)
                {
                    _intenInitialized = value;
                }
            }
        }

        private OpState _Started {
            get {
                lock (this)
                {
                    return _stateDisposed ? OpState.Disposed : _intenStarted;
                }
            }
            set {
                lock (this)
                {
                    _intenStarted = value;
                }
            }
        }

        /// <summary>
        /// Null until the first UpdateComponentState run, which always raises OnStateChanged once
        /// because null never equals a snapshot.
        /// </summary>
        StateSnapshotForOnStateChanged _lastComponentState = null;

        #endregion

        /// <summary>
        /// Raised on a thread-pool thread, never on the thread that received the native callback.
        /// </summary>
        public event System.Action OnTapEvent;
        /// <summary>
        /// Raised on a thread-pool thread with true only when all six snapshot flags are true.
        /// </summary>
        public event System.Action<bool> OnStateChanged;

        #region object requirements

        /// <summary>
        /// Binds the handlers once, so Open can pass the same delegates to Initialize on every
        /// call.
        /// </summary>
        public EllipticLabsSensor()
        {
            Logger.LogFunction();
            _onTap = HandleTap;
            _onStateChg = HandleStateChange;
        }


        public void Dispose()
        {
            Logger.LogFunction();
            Close();
        }
        #endregion



        #region API

        /// <summary>
        /// True only when both initialize and start have completed with Yes; Closing, Fail or
        /// Disposed in either step makes it false.
        /// </summary>
        public bool Active
        {
            get
            {
                lock (this)
                {
                    return (_Initialized == OpState.Yes && _Started == OpState.Yes);
                }
            }
        }

        /// <summary>
        /// Unlike Active, Healthy stays true for No and Closing, so a closed but unfailed sensor
        /// still reads as healthy.
        /// </summary>
        public bool Healthy
        {
            get
            {
                lock (this)
                {
                    return (!_stateDisposed && _Initialized != OpState.Fail && _Started != OpState.Fail);
                }
            }
        }

        public ServiceState ServiceStatus
        {
            get
            {
                return GetLastServiceState();
            }
        }


        /// <summary>
        /// Returns -1 instead of throwing when the interop query fails.
        /// </summary>
        public int LastRpcStatus
        {
            get
            {
                try
                {
                    return EllipticLabsPRCInterop.GetLastRpcStatus();
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }


        public string Version
        {
            get
            {
                lock (this)
                {
                    return GetVersion();
                }
            }
        }

        /// <summary>
        /// Idempotent: an initialized and started sensor returns true without calling the service
        /// again, and an earlier Fail in either step is retried.
        /// </summary>
        public bool Open()
        {
            Logger.LogFunction();

            lock (this)
            {
                try
                {
                    // Initialize
                    if (_Initialized != OpState.Yes)
                    {
                        // Reset before the call so a failed earlier attempt does not linger as
                        // Fail while Initialize is in progress.
                        _Initialized = OpState.No;
                        int status = EllipticLabsPRCInterop.Initialize(_onTap, _onStateChg);
                        if (status == 0)  //S_OK
                        {
                            Logger.Log("Initialized successfully");
                            _Initialized = OpState.Yes;
                        }
                        else
                        {
                            Logger.Log(level_enum.err, "Failed to initialized. Error code: " + HEX(status));
                            // 1722 is singled out only to add a hint to the log; the step becomes
                            // Fail like any other nonzero status.
                            if(1722 == status) // RPC_S_SERVER_UNAVAILABLE
                            {
                                Logger.Log(level_enum.err, "Failed to initialized because the service '" + EllipticLabsWinSvcName + "' is not running");
                            }
                            _Initialized = OpState.Fail;
                        }
                    }
                    if (_Initialized != OpState.Yes)
                    {
                        return false;
                    }

                    // Start (if needed)
                    if (_Started == OpState.Yes)
                    {
                        Logger.Log(level_enum.warn, "Tap service is already started");
                        return true;
                    }
                    else
                    {
                        Logger.Log("Starting tap service");
                        return OpStart();
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(level_enum.err, "Exception during initialization: '" + e.Message + "'");
                    // Marks the start step failed and posts a state update so listeners see
                    // Healthy drop to false.
                    _Started = OpState.Fail;
                    UpdateComponentState();
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true without calling the service when initialize never reached Yes, which also
        /// makes repeated Close and Dispose calls harmless.
        /// </summary>
        public bool Close()
        {
            Logger.LogFunction();
            lock (this)
            {
                try
                {
                    // made sure we're finished
                    if (_Initialized != OpState.Yes)
                    {
                        Logger.Log(level_enum.warn, "Closing service that is not initialized");
                        return true;
                    }
                    else
                    {
                        if (_Started == OpState.Yes)
                        {
                            // The result of OpStop is ignored; the interop Close runs regardless,
                            // and a failed stop leaves _Started at Fail, which OpStart accepts on
                            // the next Open.
                            OpStop();
                        }
                    }

                    int status = EllipticLabsPRCInterop.Close();
                    if (status == 0)  //S_OK
                    {
                        // Only the initialize step is reset here; the start step was already moved
                        // by OpStop.
                        _Initialized = OpState.No;
                        Logger.Log("Closed successfully");
                        UpdateComponentState();
                        return true;
                    }
                    else
                    {
                        _Initialized = OpState.Fail;
                        Logger.Log(level_enum.err, "Failed to close. Error code: " + HEX(status));
                        UpdateComponentState();
                        return false;
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(level_enum.err, "Exception during close: '" + e.Message + "'");
                    _Initialized = OpState.Fail;
                    UpdateComponentState();
                    return false;
                }
            }
        }

        /// <summary>
        /// A null array throws on data.Length, and the catch turns that into false.
        /// </summary>
        public bool PassDataFromDevice(byte[] data)
        {
            Logger.LogFunction();
            lock (this)
            {
                try
                {
                    if (_Initialized != OpState.Yes || _Started != OpState.Yes)
                    {
                        Logger.Log(level_enum.err, $"Internal state of Unison's EllipticLabsSensor is not valid for handling mobile tap: _Initialized: {_Initialized} _Started: {_Started}");
                        return false;
                    }

                    int status = EllipticLabsPRCInterop.PassDataFromDevice(data, data.Length);
                    if (status == 0)  //S_OK
                    {
                        Logger.Log("Tap sent to service successfully");
                    }
                    else
                    {
                        Logger.Log(level_enum.err, "Failed to send tap to service: '" + HEX(status) + "'");
                        // For an unexpected-state error the session is rebuilt by Close then Open
                        // while the lock is still held (the lock is reentrant), but the method
                        // still returns false because the status came from the failed send.
                        if (unchecked((int)0x8000FFFF) == status)
                        {
                            // suggestion - restart the service (for a new session)
                            // Note: new talbet has reported a device id change, probably sensors driver restart there?
                            Close();
                            Open();
                        }
                    }
                    return (0 == status);
                }
                catch (Exception e)
                {
                    Logger.Log(level_enum.err, "Exception while handling mobile tap: '" + e.Message + "'");
                    return false;
                }
            }
        }


        /// <summary>
        /// Requires both steps to be Yes; otherwise the service is not called and false is
        /// returned.
        /// </summary>
        public bool DebugSetSimulationMode(bool enable)
        {
            Logger.LogFunction();

            lock (this)
            {
                try
                {
                    if (_Initialized != OpState.Yes || _Started != OpState.Yes)
                    {
                        Logger.Log(level_enum.err, $"Not expected to set tap servie to debug mode if not started: _Initialized: {_Initialized} _Started: {_Started}");
                        return false;
                    }

                    int status = EllipticLabsPRCInterop.DebugSimulationMode(enable);

                    if (status == 0)  //S_OK
                    {
                        Logger.Log((enable?"Enabled":"Disabled") + " debug mode for Tap service successfully");
                    }
                    else
                    {
                        // Logged at the default level, unlike the other failures, and reported to
                        // the caller only through the false return.
                        Logger.Log("Failed to " + (enable?"enable":"disable") + " debug mode for Tap service: error code '" + HEX(status) + "'");
                    }

                    return (0 == status);
                }
                catch (Exception e)
                {
                    Logger.Log(level_enum.err, "Exception while " + (enable ? "enabling" : "disabling") + " debug mode for Tap service: '" + e.Message + "'");
                    return false;
                }
            }
        }
        #endregion

        #region Property Supporters
        /// <summary>
        /// Callers hold the lock (Version, or OpStart through Open); besides reading the version
        /// this updates _incompatibleServiceVersion, so it acts as a compatibility check as well.
        /// </summary>
        private string GetVersion()
        {
            Logger.LogFunction();

            try
            {
                // During OpStart _Initialized is already Yes, so the check passes even though
                // _Started is not yet Yes.
                if (_Initialized != OpState.Yes && _Started != OpState.Yes)
                {
                    Logger.Log(level_enum.err, $"Cannot get Tab service version if not started: _Initialized: {_Initialized} _Started: {_Started}");
                    return "";
                }

                // The 128-character capacity is also passed as the buffer size the service may
                // write into.
                StringBuilder version = new StringBuilder(128);

                int status = EllipticLabsPRCInterop.GetServiceVersion(version, version.Capacity);
                if (status == 0)  //S_OK
                {
                    Logger.Log($"Tab service version is: '{version}'");

                    // Recomputed on every successful read, so a later compatible version clears
                    // the flag again.
                    _incompatibleServiceVersion = !version.ToString().StartsWith($"{SVC_VERSION_MJR}.");
                    if( _incompatibleServiceVersion )
                    {
                        Logger.Log(level_enum.err, $"Tap service version is not supported. Version is: {version}, expected to start with major number {SVC_VERSION_MJR}");
                        // Posted only when the version is incompatible; clearing the flag here
                        // does not post an update by itself.
                        UpdateComponentState();
                    }
                    return version.ToString();

                }
                else
                {
                    Logger.Log(level_enum.err, "Failed to get Tap service version with error code: '" + HEX(status) + "'");
                    return "";
                }
            }
            catch(Exception e)
            {
                Logger.Log(level_enum.err, "Exception while getting Tap service version: '" +  e.Message + "'");
                return "";
            }
        }
        #endregion

        /// <summary>
        /// INITIALIZING maps to Pending, NO_DATA and READY both map to OK, and every other value
        /// maps to Error.
        /// </summary>
        private ServiceState GetLastServiceState()
        {
            if (lastElabsSensorState == ELABS_SENSOR_STATE.SENSOR_STATE_INITIALIZING)
            {
                return ServiceState.Pending;
            }
            else if(lastElabsSensorState == ELABS_SENSOR_STATE.SENSOR_STATE_NO_DATA)
            {
                return ServiceState.OK;
            }
            else if(lastElabsSensorState == ELABS_SENSOR_STATE.SENSOR_STATE_READY)
            {
                return ServiceState.OK;
            }
            else
            {
                return ServiceState.Error;
            }
        }


        #region Callbacks

        // Note: we call the handler in a new thread pool - the API doc says the call back will be called in the context of the thread that called Initialize(in our case the main/UI thread)
        // To be safe we use a new pool thread since in this librarry we don't know how the called will behave.
        private void HandleTap()
        {
            // State is checked when the queued item runs, not when the tap arrived, so a tap
            // racing with Close or OpStop is dropped with a warning.
            ThreadPool.QueueUserWorkItem(context =>
            {
                try
                {
                    Logger.Log(level_enum.trace, "OnTap");

                    if (_Initialized == OpState.Yes && _Started == OpState.Yes)
                    {
                        Logger.Log(level_enum.trace, "Invoking OnTapEvent");
                        OnTapEvent?.Invoke();
                        Logger.Log(level_enum.trace, "OnTapEvent invoked");
                    }
                    else
                    {
                        Logger.Log(level_enum.warn, $"Cannot invoke OnTapEvent: _Initialized: {_Initialized} _Started: {_Started}");
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(level_enum.err, "Exception in invocation: '" + e.Message + "'");
                }
            });
        }

        /// <summary>
        /// Runs on the caller's thread and only stores the state; all comparison and event raising
        /// happen in the work item queued by UpdateComponentState.
        /// </summary>
        private void HandleStateChange(ELABS_SENSOR_STATE sensorState)
        {
            lastElabsSensorState = sensorState;
            UpdateComponentState();
        }

        #endregion

        /// <summary>
        /// Safe to call with or without the lock held, because the snapshot is built later on a
        /// pool thread that takes the lock itself.
        /// </summary>
        private void UpdateComponentState()
        {
            try {
                ThreadPool.QueueUserWorkItem(context =>
                {
                    try
                    {
                        bool shouldUpdate = false;
                        lock (this)
                        {
                                // Six flags, in this order: Active, Healthy, service OK, no
                                // restart needed, sensor READY, version compatible; the bool
                                // passed to OnStateChanged is the AND of all six.
                                StateSnapshotForOnStateChanged newState = new StateSnapshotForOnStateChanged();
                                newState.Add(Active);
                                newState.Add(Healthy);
                                newState.Add(ServiceStatus == ServiceState.OK);
                                newState.Add(_needToRestartTheService == false);
                                newState.Add(lastElabsSensorState == ELABS_SENSOR_STATE.SENSOR_STATE_READY);
                                newState.Add(_incompatibleServiceVersion == false);

                                // Comparing and storing under the lock keeps work items that run
                                // concurrently from both raising the event for the same change.
                                if (!newState.Equals(_lastComponentState))
                                {
                                    shouldUpdate = true;
                                    _lastComponentState = newState;
                                }
                        }

                        if( shouldUpdate )
                        {
                            // Invoke change callback
                            Logger.Log(level_enum.debug, $"SensorState: {{ _Initialized: {_Initialized}, _Started: {_Started}, Active: {Active}, Healthy: {Healthy}, ServiceStatus: {ServiceStatus}, lastElabsSensorState: {lastElabsSensorState}, _needToRestartTheService: {_needToRestartTheService}, _incompatibleServiceVersion: {_incompatibleServiceVersion} }}");
                            // Invoked outside the lock, so handlers that call back into Open or
                            // Close do not run while this work item holds the lock.
                            OnStateChanged?.Invoke(_lastComponentState.OK);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(level_enum.err, "Exception in invocation: '" + e.Message + "'");
                    }
                });
            }
            catch (Exception e)
            {
                Logger.Log(level_enum.err, "Exception: '" + e.Message + "'");
            }
        }

        #region Helpers
        /// <summary>
        /// Formats a status as eight hex digits followed by its decimal value, e.g. -1 becomes
        /// "0xFFFFFFFF - -1".
        /// </summary>
        private string HEX(int err)
        {
            return string.Format("0x{0:X8} - {1}", err, err);
        }
        #endregion

        /// <summary>
        /// Caller must hold the lock with initialize at Yes; only No or Fail may start, so Fail
        /// allows a retry while Yes and Closing are rejected.
        /// </summary>
        private bool OpStart()
        {
            Logger.LogFunction();

            try
            {
                if (_Initialized != OpState.Yes)
                {
                    Logger.Log(level_enum.err, "Internal error: we are not expected to be here if we're not initialized");
                    return false;
                }
                if (_Started != OpState.No && _Started != OpState.Fail) // to allow restarts on failure
                {
                    Logger.Log(level_enum.err, "Internal error: we are not expected to be here if we should not start");
                    return false;
                }

                Logger.Log("Starting");
                // Cleared before each attempt so the restart hint reflects only the latest Start
                // result.
                _needToRestartTheService = false;

                int status = EllipticLabsPRCInterop.Start();
                if (status != 0)  //S_OK
                {
                    // Access denied is the one status that sets the restart flag, which clears the
                    // fourth snapshot flag and so turns OnStateChanged false.
                    if (unchecked((int)0x80070005) == status)
                    {
                        Logger.Log(level_enum.err, "Failed to start tap service because the '" + EllipticLabsWinSvcName + "' service needs to be restarted (E_ACCESSDENIED)");
                        _needToRestartTheService = true;
                    }
                    else
                    {
                        Logger.Log(level_enum.err, "Failed to start tap service. Error code: " + HEX(status));
                    }
                    // Any nonzero status leaves the step at Fail, which makes Healthy false until
                    // the next successful start.
                    _Started = OpState.Fail;
                    UpdateComponentState();
                    return false;
                }
                Logger.Log("Started successfully");


                // A successful Start is not enough: an empty version (read failure) or a wrong
                // major number also ends as Fail.
                if (String.IsNullOrEmpty(GetVersion()) || _incompatibleServiceVersion)
                {
                    // pull version to check that service is up and running
                    _Started = OpState.Fail;
                    UpdateComponentState();
                    return false;
                }

                // Set only after the version check, so HandleTap forwards no taps before the
                // service version has been accepted.
                _Started = OpState.Yes;
                UpdateComponentState();
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(level_enum.err, "Start tap service failed: '" + e.Message + "'");
                return false;
            }
        }
        /// <summary>
        /// Caller must hold the lock; only a start step at Yes is stopped, anything else logs and
        /// returns false without calling the service.
        /// </summary>
        private bool OpStop()
        {
            Logger.LogFunction();

            try
            {
                if (_Started != OpState.Yes)
                {
                    Logger.Log(level_enum.err, "Internal error: we are not expected to be here if not started");
                    return false;
                }

                // Closing makes Active false during the call, so taps arriving while Stop runs are
                // not forwarded.
                _Started = OpState.Closing;
                Logger.Log("Stopping");

                int status = EllipticLabsPRCInterop.Stop();
                if (status == 0)  //S_OK
                {
                    Logger.Log("Stopped successfully");
                    _Started = OpState.No;
                    return true;
                }
                else
                {
                    // The unexpected-state status is only logged differently here; like any other
                    // failure it falls through to Fail.
                    if (unchecked((int)0x8000FFFF) == status)
                    {
                        Logger.Log(level_enum.err, "Failed to stop with error 0x8000FFFF: E_UNEXPECTED. Service is possibly down.");
                    }
                    else
                    {
                        Logger.Log(level_enum.err, "Failed to stop: " + HEX(status));
                    }

                }

                // Reached only from the failure branch; the success path returned above, so a
                // failed Stop leaves the step at Fail.
                _Started = OpState.Fail;
                return false;
            }
            catch (Exception e)
            {
                Logger.Log(level_enum.err, "Stop tap service failed: '" + e.Message + "'");
                return false;
            }
        }
    }
}
