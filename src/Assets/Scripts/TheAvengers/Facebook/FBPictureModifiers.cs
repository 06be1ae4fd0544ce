/// <summary>
/// One query parameter of a profile picture request, ex. type=large
/// </summary>
public class FBPictureModifiers
{
    public string Modifier;

    public FBPictureModifiers(string key, string value)
    {
        Modifier = key + "=" + value;
    }
}
