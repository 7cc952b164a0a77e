/*
 * Wraps a TapSensorTrigger behind IMagicMoveTriggers. The sensor's triggered, state and failure
 * events are relayed as TapTriggered and TapStatusChanged. Start, stop, simulation and data calls
 * are logged, then awaited on the sensor.
 */
using MagicMove.MVVM;
using Brimerix.UiCommon;
using System;
using System.Threading.Tasks;
using TriggerTapSensor;

namespace MagicMove.Triggers
{
    public class MagicMoveTriggerHandler : IMagicMoveTriggers
    {
        public event Action TapTriggered;
        public event Action<MagicMoveTriggersStatusCode> TapStatusChanged;

        /// <summary>
        /// Created with the handler; the constructor subscribes to its events before any Start.
        /// </summary>
        TapSensorTrigger _tapSensorTrigger = new TapSensorTrigger();

        public MagicMoveTriggerHandler()
        {
            _tapSensorTrigger.Triggered += () => { TapTriggered?.Invoke(); };
            // The sensor's boolean state becomes Ok or Err.
            _tapSensorTrigger.StateChanged += (bool ok) =>
            {
                Logger.Log($"MagicMove StateChanged: '{(ok ? "OK" : "Err")}'");
                TapStatusChanged?.Invoke(ok ? MagicMoveTriggersStatusCode.Ok : MagicMoveTriggersStatusCode.Err);
            };
            // A runtime failure is reported as Restart, through the same status event as state
            // changes.
            _tapSensorTrigger.RuntimeFailure += () =>
            {
                Logger.Log($"MagicMove StateChanged: '{MagicMoveTriggersStatusCode.Restart}'");
                TapStatusChanged?.Invoke(MagicMoveTriggersStatusCode.Restart);
            };
        }

        public async Task<bool> StartTap()
        {
            Logger.LogFunction();
            return await _tapSensorTrigger.Start();
        }

        public async Task StopTap()
        {
            Logger.LogFunction();
            await _tapSensorTrigger.Stop();
        }

        public async Task<bool> SetTapSimulationMode(bool on)
        {
            Logger.Log($"On: {on}");
            return await _tapSensorTrigger.DebugSimulationMode(on);
        }

        public async Task<bool> SendData(byte[] data)
        {
            // A null array throws here before anything reaches the sensor.
            Logger.Log($"MagicMove SendData: {data.Length} bytes");
            return await _tapSensorTrigger.PassDataFromDevice(data);
        }
    }
}
