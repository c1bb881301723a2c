namespace BelvaNex
{
    /// <summary>
    /// Which hand-over details the editor fills in; the numbers are the editor's "Mode" values.
    /// </summary>
    public enum InfoEditMode
    {
        Sender = 1,
        Recipient = 2,
        SenderAndRecipient = 3
    }
}
