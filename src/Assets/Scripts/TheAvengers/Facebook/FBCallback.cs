/// <summary>
/// Callback that receives an FBCallbackResult with the parsed data, code and text.
/// </summary>
public delegate void FBCallback<T>(FBCallbackResult<T> result);
