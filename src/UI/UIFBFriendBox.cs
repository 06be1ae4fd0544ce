using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Profile picture button of a Facebook friend
/// </summary>
public class UIFBFriendBox : MonoBehaviour
{
	public RawImage ProfilePic;

	protected UIFBFriendsView FriendsView;
	protected string FriendID;

	/// <summary>
	/// Show the friend picture, loading it when it is not in profilePics
	/// </summary>
	public void SetData(UIFBFriendsView friendsView, FacebookFriendInfo friend, Hashtable profilePics)
	{
		FriendsView = friendsView;
		FriendID = friend.ID;

		if (profilePics.ContainsKey(friend.ID))
		{
			ProfilePic.texture = profilePics[friend.ID] as Texture;
		}
		else
		{
			FBWrapper.ProfilePick(friend.ID, OnProfilePicLoaded);
		}
	}

	protected void OnProfilePicLoaded(FBCallbackResult<Texture> result)
	{
		if (result.code == FBWrapper.OK)
		{
			ProfilePic.texture = result.data;
			FriendsView.ProfilePicLoaded(FriendID, result.data);
		}
	}

	/// <summary>
	/// Button event, select the friend
	/// </summary>
	public void OnClick()
	{
		FriendsView.OnFacebookFriendClick(FriendID);
	}
}
