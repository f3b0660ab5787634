namespace App.KeyResolution;

/// <summary>What a view shows; it keeps the object that sent it.</summary>
internal class StatusMessage
{
    public readonly object Sender;

    public StatusMessage(object sender)
    {
        Sender = sender;
    }
}
