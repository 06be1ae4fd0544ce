// Stand-in for the Facebook Unity SDK's FBResult class (sign-in service, not rebuilt): the answer handed to
// FB's callbacks, with its text, its error (null when it went well) and a picture when one was asked for.
using UnityEngine;

public sealed class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture Texture { get; private set; }

	internal FBResult(string text, string error, Texture texture)
	{
		Text = text;
		Error = error;
		Texture = texture;
	}

	internal static FBResult Ok(string text)
	{
		return new FBResult(text, null, null);
	}

	internal static FBResult Failed(string error)
	{
		return new FBResult("", error, null);
	}
}
