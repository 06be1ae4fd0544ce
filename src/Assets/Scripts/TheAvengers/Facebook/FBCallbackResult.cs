/// <summary>
/// Result handed to an FBCallback: the parsed data, FBWrapper.OK or FBWrapper.ERROR, and the raw answer or the error
/// </summary>
public class FBCallbackResult<T>
{
    public T data;
    public int code;
    public string text;

    public FBCallbackResult(T data, int code, string text)
    {
        this.data = data;
        this.code = code;
        this.text = text;
    }
}
