/// <summary>
/// A Facebook app request's ID and the IDs it was sent to.
/// </summary>
public class FBAppRequest
{
    public string RequestId;
    public string[] To;

    public FBAppRequest(string requestId, string[] to)
    {
        RequestId = requestId;
        To = to;
    }
}
