using System;
using System.Threading.Tasks;

namespace MagicMove.Triggers
{
    public enum MagicMoveTriggersStatusCode
    {
        Ok,
        Err,
        Restart
    }

    /// <summary>
    /// The host's entry for taps: starts and stops the tap sensor and reports taps and its status.
    /// </summary>
    public interface IMagicMoveTriggers
    {
        event Action TapTriggered;
        event Action<MagicMoveTriggersStatusCode> TapStatusChanged;

        Task<bool> StartTap();
        Task StopTap();
        Task<bool> SetTapSimulationMode(bool on);
        Task<bool> SendData(byte[] data);
    }
}
