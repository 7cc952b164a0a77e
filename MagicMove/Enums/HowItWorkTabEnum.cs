namespace MagicMove.Enums
{
    /// <summary>
    /// The how-it-works slides, First to Fourth; None shows no slide's text.
    /// </summary>
    public enum HowItWorkTabEnum
    {
        None,
        First,
        Second,
        Third,
        Fourth
    }
}
