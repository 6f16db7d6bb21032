namespace SeasonWorkshopCore.General.Message
{
    /// <summary>
    /// The kinds of message box. Question and YesNo ask the user; OK stands for yes.
    /// </summary>
    public enum MessageType
    {
        Normal,
        Information,
        Confirmation,
        Hint,
        Warning,
        Error,
        Question,
        YesNo
    }
}
