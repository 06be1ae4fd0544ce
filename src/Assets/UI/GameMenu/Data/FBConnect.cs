/*
 * Tracks in the static CanPublish flag whether the logged-in Facebook user has granted
 * publish_actions. After the SDK initializes, or after a login started by OnClick, it requests the
 * user's permissions and sets the flag if that permission is granted. OnClick toggles between
 * logging out, which clears the flag, and logging in.
 */
using UnityEngine;
using System.Collections.Generic;

using Facebook;
using UI;
using Facebook.Score;
using Facebook.MiniJSON;

public class FBConnect : MonoBehaviour {
	public static bool CanPublish = false;
	public static string LoginScope = "publish_actions";
	
	void Start()
	{
		FB.Init(OnInitComplete);
	}

	void OnInitComplete()
	{
		if(FB.IsLoggedIn)
		{
			FBWrapper.UserPermissions(OnPermissionsResult);
		}
	}
	
	void OnLogin(FBResult result)
	{
		if(FB.IsLoggedIn)
		{
			FBWrapper.UserPermissions(OnPermissionsResult);
		}
	}
	
	/// <summary>
	/// Only a successful result can set the flag; nothing here clears it, which happens only on
	/// logout.
	/// </summary>
	void OnPermissionsResult(FBCallbackResult<IList<FBPermission>> result)
	{
		if(result.code == FBWrapper.OK){
			foreach(var perm in result.data)
			{
				if(perm.Permission == "publish_actions" && perm.Status == FBPermission.PermissionStatus.Granted)
				{
					CanPublish = true;
					break;
				}
			}
		}
	}
	
	void OnClick()
	{
		if(enabled)
		{
			if(FB.IsLoggedIn)
			{
				FB.Logout();
				CanPublish = false;
			}else{
				FB.Login("public_profile", OnLogin);
			}
		}
	}
}
