/// <summary>
/// Progress of an update or unzip step, sent as the Param of the progress events: Progress runs
/// from 0 to 1, Message is the text shown with it.
/// </summary>
public class UpdateMessage
{
    public float Progress;
    public string Message;
}
