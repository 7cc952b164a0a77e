namespace MagicMove.Utils.Enums
{
    /// <summary>
    /// What the status bar reports: the user's Cancel or Done, or a finished transfer.
    /// </summary>
    public enum StatusBarEnum
    {
        UserCancel,
        UserDone,
        TransferDone
    }
}
