/*
 * Wraps an EllipticLabsSensor as a plugin trigger: Start opens a sensor on a background task and
 * subscribes to its tap and state events, and Stop detaches and disposes it. The sensor field is
 * the shared state; Start, Stop and the two forwarding methods read or swap it under a lock on the
 * instance. Taps are re-raised as Triggered, state changes as StateChanged, and a bad state on an
 * unhealthy sensor also raises RuntimeFailure. Enabled only stores a flag and logs when it
 * changes.
 */
using System;
using System.Threading.Tasks;
using EllipticLabsLibrary;
using Brimerix.UiCommon;
using UnisonPluginSDK;
using Logger = Brimerix.UiCommon.Logger;

namespace TriggerTapSensor
{
    /// <summary>
    /// Extends ITrigger with sensor state notifications, a simulation switch, the sensor version
    /// and forwarding of raw device data.
    /// </summary>
    public interface ITapSensorTrigger : ITrigger
    {
        event Action<bool> StateChanged;
        Task<bool> DebugSimulationMode(bool on);

        string Version { get; }
        Task<bool> PassDataFromDevice(byte[] data);
    }

    public class TapSensorTrigger : ITapSensorTrigger
    {
        /// <summary>
        /// Null means not started; it stays set only after Open returned true.
        /// </summary>
        private EllipticLabsSensor sensor;
        private bool _enabled = false;

        public string TriggerName => "Tap Sensor";
        public event Action Triggered;
        public event Action<bool> StateChanged;
        public event Action RuntimeFailure;

        public Task<bool> Start()
        {
            Logger.Log(level_enum.Info, "Trigger " + TriggerName + " starting");
            return Task.Run(() =>
            {
                Logger.LogFunction();
                string failure = null;
                // The check and the creation share one lock, so of two concurrent Starts only one
                // opens a sensor and the other reports "already started".
                lock (this)
                {
                    if (sensor != null)
                    {
                        failure = "Tap sensor already started";
                    }
                    else
                    {
                        try
                        {
                            sensor = new EllipticLabsSensor();
                            if (sensor.Open())
                            {
                                sensor.OnTapEvent += Sensor_OnTapEvent;
                                sensor.OnStateChanged += Sensor_OnStateChanged;
                            }
                            else
                            {
                                failure = "Sensor failed to start";
                                // Clearing the field lets a later Start try again.
                                sensor.Dispose();
                                sensor = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            failure = ex.Message;
                            // Like the failed-Open branch, a sensor whose Open threw is disposed.
                            sensor?.Dispose();
                            sensor = null;
                        }
                    }
                }

                // The message stays null on success, so any message set above yields false.
                if (!string.IsNullOrEmpty(failure))
                {
                    Logger.Log(level_enum.Error, failure);
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Read without the lock; false when no sensor is held.
        /// </summary>
        public bool Active => sensor?.Active == true;

        public Task Stop()
        {
            Logger.Log(level_enum.Info, "Trigger " + TriggerName + " stopping");
            return Task.Run(() =>
            {
                Logger.LogFunction();
                EllipticLabsSensor sens = null;
                // Taking and clearing the field in one locked step means only one Stop gets the
                // sensor, while a second one sees null and just logs. Teardown then runs outside
                // the lock.
                lock (this)
                {
                    sens = sensor;
                    sensor = null;
                }

                try
                {
                    if (sens == null) 
                    {
                        Logger.Log(level_enum.Warning, "Stopping tap sensor: not started");
                        return;
                    }
                    // Handlers are removed before Dispose so no tap or state event reaches this
                    // trigger afterwards.
                    sens.OnTapEvent -= Sensor_OnTapEvent;
                    sens.OnStateChanged -= Sensor_OnStateChanged;
                    sens.Dispose();
                    sens = null;
                }
                catch (Exception ex)
                {
                    // The field is already null, so even after this error the trigger counts as
                    // stopped and Start can open a new sensor.
                    Logger.Log(level_enum.Error, $"Tap sensor failed to stop: \"{ex.Message}\"");
                    return;
                }
                Logger.Log(level_enum.Warning, "Tap sensor stopped successfully");
            });
        }

        public string Version
        {
            // Empty string when not started.
            get => sensor?.Version ?? "";
        }

        public Task<bool> DebugSimulationMode(bool on)
        {
            Logger.Log(level_enum.Warning, $"{(on ? "Enabling" : "Disabling")} debug simulation mode");
            EllipticLabsSensor safeSensor = null;
            return Task.Run(() =>
            {
                lock (this)
                {
                    safeSensor = sensor;
                }
                // Without a sensor the result is false; otherwise it is whatever the sensor
                // returns.
                if (safeSensor == null)
                    return false;
                return safeSensor.DebugSetSimulationMode(on);
            });
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                // Assigning the current value does nothing and logs nothing.
                if (value != _enabled)
                {
                    Logger.Log(level_enum.Warning, $"{(value ? "Enabling" : "Disabling")} Tap Sensor");
                    _enabled = value;
                }
            }
        }

        public Task<bool> PassDataFromDevice(byte[] data)
        {
            Logger.LogFunction();
            EllipticLabsSensor safeSensor = null;
            return Task.Run(() =>
            {
                // Copied under the lock like in DebugSimulationMode, so a Stop in between can't
                // null it. Returns false when not started instead of throwing.
                lock (this)
                {
                    safeSensor = sensor;
                }
                if (safeSensor == null)
                {
                    Logger.Log(level_enum.Info, "Cannot pass data to the sensor service");
                    return false;
                }

                return safeSensor.PassDataFromDevice(data);
            });
        }

        private void Sensor_OnTapEvent()
        {
            Logger.LogFunction();
            // Raised whatever Enabled holds, on the thread the sensor uses for its event.
            Triggered?.Invoke();
        }

        private void Sensor_OnStateChanged(bool ok)
        {
            Logger.Log(level_enum.Warning, $"Sensor state changed. OK:{ok}");
            StateChanged?.Invoke(ok);
            // A sensor that fails while running is no longer Healthy: that is a runtime failure.
            if (!ok && sensor?.Healthy == false)
            {
                RuntimeFailure?.Invoke();
            }
        }
    }
}
