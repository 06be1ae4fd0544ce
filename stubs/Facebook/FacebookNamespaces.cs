// Stand-in for the Facebook Unity SDK's Facebook.HttpMethod enum and Facebook.Score namespace (sign-in
// service, not rebuilt): the verbs FB.API takes, and the namespace that FBConnect.cs imports.
namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}

namespace Facebook.Score
{
	// FBConnect.cs imports this namespace and uses nothing from it; this type only makes it exist.
	internal static class ScoreNamespace
	{
	}
}
