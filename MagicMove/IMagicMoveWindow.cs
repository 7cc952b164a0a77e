namespace MagicMove
{
    /// <summary>
    /// The MagicMove window as the host drives it.
    /// </summary>
    public interface IMagicMoveWindow
    {
        bool ShowUI(bool minimizeMainWindow = false);
        bool HideUI();
        void Stop();
        bool IsMagicMoveUiOpen();
    }
}
