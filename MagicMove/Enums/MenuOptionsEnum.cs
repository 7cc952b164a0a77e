namespace MagicMove.Enums
{
    /// <summary>
    /// The entries of the hamburger menu.
    /// </summary>
    public enum MenuOptionsEnum
    {
        AddToPhone,
        OpenGallery,
        OpenSettings,
        OpenSupport,
        HowItWorks
    }
}
