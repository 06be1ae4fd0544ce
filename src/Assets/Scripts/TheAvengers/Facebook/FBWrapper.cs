/*
 * Wraps Facebook Graph API calls and the app-request dialog behind static methods that build a
 * request path, log it in debug builds, and hand the raw FBResult to a matching parser. Each
 * parser first calls DefaultParser, which creates an FBCallbackResult carrying either ERROR and
 * the error text or OK and the response text. Only on OK does the parser decode the response and
 * fill the data field. The callback, when supplied, is invoked in both cases, so on failure it
 * receives a result whose data is left at its default.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.MiniJSON;

public class FBWrapper
{
    /// <summary>
    /// Status codes that DefaultParser stores in every FBCallbackResult.
    /// </summary>
    public const int ERROR = -1;
    public const int OK = 1;
    
    public static void FriendList(FBCallback<IList<FBUser>> cb, string fields = "")
    {
        string method = "/me/friends";
        
        // Name is always requested because the user parsers index the "name" key; extra fields are
        // appended, so "email,gender" becomes "name,email,gender".
        var param = new Dictionary<string, string>
        {
            { "fields", fields == string.Empty ? "name" : "name," + fields }
        };

        if (Debug.isDebugBuild)
        {
            Debug.Log("Calling FB " + method);
        }

        FB.API(method, Facebook.HttpMethod.GET,
            result =>
            {
                FBFriendParser(result, cb);
            }, param);
    }

    public static void UserInfo(string fbId, FBCallback<FBUser> cb, string fields = "")
    {
        string method = "/" + fbId;

        var param = new Dictionary<string, string>
        {
            { "fields", fields == string.Empty ? "name" : "name," + fields }
        };

        if (Debug.isDebugBuild)
        {
            Debug.Log("Calling FB " + method);
        }

        FB.API(method, Facebook.HttpMethod.GET,
            result =>
            {
                FBUserParser(result, cb);
            }, param);
    }

    public static void ProfilePick(string fbId, FBCallback<Texture> cb, params FBPictureModifiers[] modifiers)
    {
        // A query string is added only when modifiers are given; with modifiers A and B the path
        // becomes "/id/picture?A&B&".
        string mods = modifiers.Length > 0 ? "?" : string.Empty;

        foreach (var modifier in modifiers)
        {
            mods += modifier.Modifier + "&";
        }

        string method = "/" + fbId + "/picture" + mods;

        if (Debug.isDebugBuild)
        {
            Debug.Log("Calling FB " + method);
        }

        // No parameter dictionary is sent; the image comes back as result.Texture rather than
        // JSON.
        FB.API(method, Facebook.HttpMethod.GET,
            result =>
            {
                FBPictureParser(result, cb);
            });
    }

    public static void UserPermissions(FBCallback<IList<FBPermission>> cb = null)
    {
        string method = "/me/permissions";

        if (Debug.isDebugBuild)
        {
            Debug.Log("Calling FB " + method);
        }

        FB.API(method, Facebook.HttpMethod.GET,
            result =>
            {
                FBPermissionsParser(result, cb);
            });
    }

    public static void AppRequest(string message, string data = "", FBCallback<FBAppRequest> cb = null)
    {
        string method = "/me/apprequests";

        var param = new Dictionary<string, string>
        {
            { "message", message },
            { "data", data }
        };

        if (Debug.isDebugBuild)
        {
            Debug.Log("Calling FB " + method);
        }

        FB.API(method, Facebook.HttpMethod.POST,
            result =>
            {
                FBAppRequestParser(result, cb);
            }, param);
    }

    /// <summary>
    /// Unlike the overload above, this goes through FB.AppRequest with explicit recipient ids and a
    /// title, but both overloads share FBAppRequestParser.
    /// </summary>
    public static void AppRequest(string[] fbIds, string title, string message, string data = "", FBCallback<FBAppRequest> cb = null)
    {
        FB.AppRequest(message: message, to: fbIds, maxRecipients: 0, title: title, data: data,
            callback: 
                result => {
                    FBAppRequestParser(result, cb);
                });
    }

    internal static void FBFriendParser(FBResult result, FBCallback<IList<FBUser>> cb)
    {
        FBCallbackResult<IList<FBUser>> cbBase = null;
        var friends = new List<FBUser>();

        if (DefaultParser(result, out cbBase))
        {
            // The friends response is a JSON object whose "data" key holds an array of user
            // objects; without that key the callback still receives an empty list.
            var picker = Json.Deserialize(result.Text) as Dictionary<string, object>;

            object obj;

            var data = new List<object>();
            if (picker.TryGetValue("data", out obj))
            {
                data = obj as List<object>;

                foreach (var dic in data)
                {
                    var d = (Dictionary<string, object>)dic;

                    // Every returned field is copied, so any extra fields requested through
                    // FriendList reach the FBUser alongside id and name.
                    var h = new Hashtable();

                    foreach (var item in d)
                    {
                        h.Add(item.Key, item.Value);
                    }

                    // Each entry must contain "id" and "name", or the dictionary indexer throws.
                    var u = new FBUser(d["id"].ToString(), d["name"].ToString(), h);

                    friends.Add(u);
                }
            }

            cbBase.data = friends;
        }

        if (cb != null)
            cb(cbBase);
    }

    internal static void FBUserParser(FBResult result, FBCallback<FBUser> cb)
    {
        FBCallbackResult<FBUser> cbBase = null;
        FBUser fbUser = null;

        if (DefaultParser(result, out cbBase))
        {
            var picker = Json.Deserialize(result.Text) as Dictionary<string, object>;

            var h = new Hashtable();
            // The whole top-level object is copied, the same way each friend entry is copied in
            // FBFriendParser.
            foreach (var item in picker)
            {
                h.Add(item.Key, item.Value);
            }

            fbUser = new FBUser(picker["id"].ToString(), picker["name"].ToString(), h);

            cbBase.data = fbUser;
        }

        if (cb != null)
            cb(cbBase);
    }

    internal static void FBPictureParser(FBResult result, FBCallback<Texture> cb)
    {
        FBCallbackResult<Texture> cbBase = null;

        if (DefaultParser(result, out cbBase))
        {
            // Picture responses are read from result.Texture, so no JSON decoding happens here.
            cbBase.data = result.Texture;
        }

        if (cb != null)
            cb(cbBase);
    }

    internal static void FBPermissionsParser(FBResult result, FBCallback<IList<FBPermission>> cb)
    {
        FBCallbackResult<IList<FBPermission>> cbBase = null;
        var permissions = new List<FBPermission>();

        if (DefaultParser(result, out cbBase))
        {
            var picker = Json.Deserialize(result.Text) as Dictionary<string, object>;

            object obj;

            var data = new List<object>();
            // Each element of "data" must have "permission" and "status" keys.
            if (picker.TryGetValue("data", out obj))
            {
                data = obj as List<object>;

                foreach (var dic in data)
                {
                    var d = (Dictionary<string, object>)dic;

                    // Any status other than "granted" is treated as Declined.
                    var permission = new FBPermission(d["permission"].ToString(), 
                        (d["status"].ToString() == "granted" ?
                            FBPermission.PermissionStatus.Granted : FBPermission.PermissionStatus.Declined));

                    permissions.Add(permission);
                }
            }

            cbBase.data = permissions;
        }

        if (cb != null)
            cb(cbBase);
    }

    internal static void FBAppRequestParser(FBResult result, FBCallback<FBAppRequest> cb)
    {
        FBCallbackResult<FBAppRequest> cbBase = null;
        FBAppRequest appRequest = null;

        if (DefaultParser(result, out cbBase))
        {
            var picker = Json.Deserialize(result.Text) as Dictionary<string, object>;

            object obj;
            string[] to = null;
            // Recipients are optional; when "to" is missing the request is built with a null
            // array, otherwise each entry is converted with ToString.
            if (picker.TryGetValue("to", out obj))
            {
                to = (from x in ((IEnumerable)obj).Cast<object>()
                  select x.ToString()).ToArray();
            }

            // The "request" key is required here and throws if absent.
            appRequest = new FBAppRequest(picker["request"].ToString(), to);

            cbBase.data = appRequest;
        }

        if (cb != null)
            cb(cbBase);
    }

    internal static bool DefaultParser<T>(FBResult result, out FBCallbackResult<T> cbBase)
    {
        // A logged-out user counts as a failure even when the call returned without error, in
        // which case the stored message is result.Error and may be null.
        if (result.Error != null || FB.IsLoggedIn == false)
        {
            cbBase = new FBCallbackResult<T>(default(T), ERROR, result.Error);
            return false;
        }

        // On success the response text is passed as the third argument; each parser then replaces
        // data with its decoded value.
        cbBase = new FBCallbackResult<T>(default(T), OK, result.Text);
        return true;
    }
}
