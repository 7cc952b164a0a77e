namespace MagicMove.Utils.Enums
{
    /// <summary>
    /// The user's answer to a confirmation.
    /// </summary>
    public enum UserConfirmEnum
    {
        Yes,
        Cancel
    }
}
