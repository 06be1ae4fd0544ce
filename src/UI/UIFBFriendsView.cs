/*
 * Shows a tab that lists the player's Facebook friends and, for the selected friend, their level
 * in the current cup alongside a 3D cup preview. When Facebook is logged in, Initialize either
 * requests the friend list from the game server or builds up to eight friend boxes from a static
 * cache. If the game server is not yet logged in, it first runs a login chain that may create an
 * account and bind Facebook. OnGameServerFriendsList stores the list and runs Initialize again.
 * ChangeCup rebuilds the preview at level 0, and ChangeFriend then recolours it to the friend's
 * level through UpdateModel. When Facebook is not logged in, the tab shows a connect view with one
 * of two buttons, chosen by the reward flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIFBFriendsView : UITabView
{
	/// <summary>
	/// Static picture cache keyed by friend ID. ProfilePicLoaded fills it, and each friend box
	/// receives it through SetData. ChangeFriend reads it, and falls back to DefaultProfilePic when
	/// the selected friend has no entry.
	/// </summary>
	protected static Hashtable ProfilePics = new Hashtable();
	
	public Text CupName;
	
	public Text CupLevelText;
	public Image CupLevelIcon;
	public GameObject CupLevel;
	
	public GameObject Friends;
	
	public GameObject ConnectedView;
	public GameObject NotConnectedView;

	public GameObject SelectedProfile;
	public Texture DefaultProfilePic;
	public RawImage SelectedFriendProfilePic;
	public Text FriendName;

	public UIFBFriendBox FbFriendBoxPrefab;
	public RectTransform FriendsParent;

	public Button FBConnectReward;
	public Button FBConnect;
	
	public Transform PreviewParent;
	
	/// <summary>
	/// Current preview instance. ChangeModel replaces it and DeInitialize destroys it.
	/// </summary>
	protected CupModel ModelPreview;

	protected CupSettings CurrentCup;
	protected Sprite[] CupIcons;

	/// <summary>
	/// Index into FriendsCache of the friend shown in the selected-profile panel.
	/// OnFacebookFriendClick sets it.
	/// </summary>
	protected int CurrentFriend;
	/// <summary>
	/// Per-instance flag that stops Initialize from creating the friend boxes a second time when it
	/// runs again after data arrives.
	/// </summary>
	protected bool FriendsLoaded;
	
	/// <summary>
	/// Static list that stays null until the first successful OnGameServerFriendsList, so later
	/// instances reuse it without a new request.
	/// </summary>
	protected static List<FacebookFriendInfo> FriendsCache;
	
	protected override void Initialize()
	{
		this.gameObject.SetActive(true);
		
		if (FB.IsLoggedIn)
		{
			ConnectedView.SetActive(true);
			Friends.SetActive(true);
			// Placeholder text and hidden panels remain until ChangeFriend fills in a friend.
			CupLevelText.text = "??????";
			CupLevel.SetActive(false);
			SelectedProfile.SetActive(false);

			// On the first open CurrentCup may still be null, so this call is skipped.
			if (CurrentCup != null)
			{
				ChangeCup(CurrentCup);
			}

			if (GameServer.Instance.IsLogged)
			{
				// With no cache yet, the list is fetched, and OnGameServerFriendsList calls
				// Initialize again, which then takes the else branch.
				if (FriendsCache == null)
				{
					GameServer.Instance.Facebook.GetFriendsList(FB.AccessToken, OnGameServerFriendsList);
				}
				else
				{
					Debug.LogWarning("Friend cache");
					if (!FriendsLoaded)
					{
						var i = 0;
						foreach (var friendInfo in FriendsCache)
						{
							// Caps the list at eight boxes: with 10 cached friends, indexes 0 to 7
							// get boxes and the last two remain only in FriendsCache.
							if (i == 8)
							{
								break;
							}

							var fbFriendBox = Instantiate(FbFriendBoxPrefab, Vector3.zero, Quaternion.identity) as UIFBFriendBox;
							fbFriendBox.transform.SetParent(FriendsParent, false);
							fbFriendBox.SetData(this, friendInfo, ProfilePics);
							
							i++;
						}
						
						FriendsLoaded = true;
					}
					
					ChangeFriend();
				}
			}
			else
			{
				// Device ID is passed as both arguments. OnGameServerLogin then continues with
				// create, bind or the friend request.
				GameServer.Instance.User.Login(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OnGameServerLogin);
			}
		}
		else
		{
			NotConnectedView.SetActive(true);

			if (GameDataManager.Data.FBReward)
			{
				FBConnectReward.gameObject.SetActive(false);
			}
			else
			{
				FBConnect.gameObject.SetActive(false);
			}
		}
	}

	protected override void DeInitialize()
	{
		this.gameObject.SetActive(false);
		Friends.SetActive(false);
		
		if (ModelPreview != null)
		{
			Destroy(ModelPreview.gameObject);
		}
	}

	public void SetIcons(Sprite[] icons)
	{
		CupIcons = icons;
	}
	
	protected void ChangeFriend()
	{
		// Nothing is shown before the cache arrives or when the index is past its end.
		if (FriendsCache == null || CurrentFriend >= FriendsCache.Count)
		{
			return;
		}

		var friend = FriendsCache[CurrentFriend];
		// Friend's level for this cup is stored under the cup enum's name as the key.
		var friendCupLevel = friend.GetIntData(CurrentCup.Cup.ToString());
		
		SelectedProfile.SetActive(true);
		
		if (ProfilePics.ContainsKey(friend.ID))
		{
			SelectedFriendProfilePic.texture = ProfilePics[friend.ID] as Texture;
		}
		else
		{
			SelectedFriendProfilePic.texture = DefaultProfilePic;
		}
		
		FriendName.text = friend.Name;

		// A level of 1 or more picks text key CUP_LEVEL_n and icon n-1, so level 3 gives
		// CUP_LEVEL_3 and CupIcons[2]; zero or less hides the icon and shows the no-data text.
		if (friendCupLevel > 0)
		{
			CupLevelText.text = Language.Get("CUP_LEVEL_" + friendCupLevel);
			CupLevel.SetActive(true);
			CupLevelIcon.sprite = CupIcons[friendCupLevel - 1];
		}
		else
		{
			CupLevel.SetActive(false);
			CupLevelText.text = Language.Get("CUPS_FRIEND_NO_DATA");
		}
		
		UpdateModel(CurrentCup, friendCupLevel);
	}

	public void ChangeCup(CupSettings cup)
	{
		CurrentCup = cup;
		
		CupName.text = string.Format(Language.Get("CUPS_TITLE"), cup.Name);

		// Rebuilds only when friends are loaded and the tab is visible; otherwise a later
		// Initialize calls ChangeCup.
		if (FriendsCache != null && this.gameObject.activeSelf)
		{
			// Preview is reset to level 0 before ChangeFriend applies the friend's level through
			// UpdateModel.
			ChangeModel(cup, 0);
			ChangeFriend();
		}
	}
	
	protected void ChangeModel(CupSettings cup, int level)
	{
		if (ModelPreview != null)
		{
			Destroy(ModelPreview.gameObject);
		}
		
		// Turned 180 degrees about Y; the cup's local offset and scale are applied after parenting
		// so they are relative to PreviewParent.
		ModelPreview = Instantiate(cup.ModelPreview, Vector3.zero, Quaternion.Euler(0, 180, 0)) as CupModel;
		ModelPreview.transform.SetParent(PreviewParent);
		
		ModelPreview.transform.localPosition = cup.PreviewOffset;
		ModelPreview.transform.localScale = cup.PreviewScale;
		
		// Last flag is true only for even, non-zero levels: 2 and 4 give true, while 0 and 3 give
		// false.
		ModelPreview.SetMaterials(cup.GetMetalMaterial(), cup.GetGemMaterial(), level % 2 == 0 && level != 0);
	}

	protected void UpdateModel(CupSettings cup, int level)
	{
		if (ModelPreview != null)
		{
			// Uses the level-specific material getters, unlike ChangeModel.
			ModelPreview.SetMaterials(cup.GetMetalMaterial(level), cup.GetGemMaterial(level), level % 2 == 0 && level != 0);
		}
	}

	public void ProfilePicLoaded(string id, Texture profilePic)
	{
		// If the picture belongs to the selected friend, the large picture is updated at once.
		ProfilePics.Add(id, profilePic);

		if (FriendsCache[CurrentFriend].ID == id)
		{
			SelectedFriendProfilePic.texture = profilePic;
		}
	}

	public void OnFacebookClick()
	{
		FB.Login("user_about_me,user_friends", OnFBLoginCall);
	}

	public void OnFacebookFriendClick(string id)
	{
		CurrentFriend = FriendsCache.FindIndex(t => t.ID == id);

		ChangeFriend();
	}
	
	protected void OnFBLoginCall(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			// 500-coin reward is granted once, guarded by the FBReward flag.
			if (!GameDataManager.Data.FBReward)
			{
				GameDataManager.Data.Coins += 500;
				GameDataManager.Data.FBReward = true;
			}

			FBConnect.gameObject.SetActive(false);
			FBConnectReward.gameObject.SetActive(false);
			
			ConnectedView.SetActive(true);
			NotConnectedView.SetActive(false);
			Friends.SetActive(true);
			
			if (GameServer.Instance.IsLogged)
			{
				// If the server account holds a different Facebook ID, it binds first, and
				// OnGameServerFacebookBind then requests friends.
				if (GameServer.Instance.User.UserInfo.FacebookID != FB.UserId)
				{
					GameServer.Instance.Facebook.BindUser(FB.AccessToken, OnGameServerFacebookBind);
				}
				else
				{
					GameServer.Instance.Facebook.GetFriendsList(FB.AccessToken, OnGameServerFriendsList);
				}
			}
			else
			{
				GameServer.Instance.User.Login(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OnGameServerLogin);
			}
		}
	}
	
	protected void OnGameServerFriendsList(ServerCallbackResult<List<FacebookFriendInfo> > result)
	{
		// Only code 1 counts as success; any other code leaves the cache and view unchanged.
		if (result.code == 1)
		{
			Debug.Log("Friends Count " + result.data.Count);
			
			FriendsCache = result.data;
			Initialize();
		}
	}
	
	private void OnGameServerFacebookBind(ServerCallbackResult<string> result)
	{
		if (result.code == 1)
		{
			GameServer.Instance.Facebook.GetFriendsList(FB.AccessToken, OnGameServerFriendsList);
		}
	}
	
	protected void OnGameServerLogin(ServerCallbackResult<ServerUserInfo> result)
	{
		// Code -1 leads to creating an account; OnGameServerCreate then logs in again, which
		// re-enters this method.
		if (result.code == -1)
		{
			GameServer.Instance.User.Create(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OnGameServerCreate);
		}
		else
		{
			if (GameServer.Instance.User.UserInfo.FacebookID != FB.UserId)
			{
				GameServer.Instance.Facebook.BindUser(FB.AccessToken, OnGameServerFacebookBind);
			}
			else
			{
				GameServer.Instance.Facebook.GetFriendsList(FB.AccessToken, OnGameServerFriendsList);
			}
		}
	}
	
	protected void OnGameServerCreate(ServerCallbackResult<string> result)
	{
		if (result.code == -1)
		{
			Debug.Log("Failed to create user");
		}
		else
		{
			GameServer.Instance.User.Login(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier, OnGameServerLogin);
		}
	}
}
