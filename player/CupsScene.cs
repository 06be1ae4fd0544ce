// Cups: the My Cups and Facebook friends tabs over one cup at a time (Next/Prev), the trophy preview, a toggle per
// character, start tournament and the reset prompt.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Cups()
	{
		var view = MenuParts.View<UICupsView>("Cups", false);
		var root = view.transform;
		view.Cups = GameAssets.Cups;
		// Range(1, 8) yields the levels 1 to 8, so index 0 holds "Cup Level 1" and index 7 holds
		// "Cup Level 8".
		view.CupIcons = Enumerable.Range(1, 8).Select(level => Build.Sprite("Cup Level " + level)).ToArray();
		// A single root-level PreviewParent is shared by the cups view and both tab views, so all
		// of them show their preview in the same place.
		view.PreviewParent = Build.Obj("PreviewParent").transform;
		view.RotateSpeed = 30f;
		Build.Button("Next", root, view, "OnNextClick");
		Build.Button("Prev", root, view, "OnPrevClick");

		var mine = HiddenView<UIMyCupsView>("MyCups", root);
		var at = mine.transform;
		mine.PreviewParent = view.PreviewParent;
		mine.CupName = Build.Text("CupName", at);
		mine.Description = Build.Text("Description", at);
		mine.CupLevel = Build.Ui("CupLevel", at);
		mine.CupLevelIcon = Build.Image("CupIcon", mine.CupLevel.transform);
		// CupIcon is the same GameObject as CupLevelIcon, not a separate image.
		mine.CupIcon = mine.CupLevelIcon.gameObject;
		mine.CupLevelSlider = Build.Ui<Slider>("Slider", mine.CupLevel.transform);
		mine.LockedCup = Build.Image("LockedCup", at, "Lock").gameObject;
		var characters = Build.Ui<ToggleGroup>("Characters", at);
		// Makes one toggle per character, in GameAssets.Characters order and named after each
		// character. All of them share one ToggleGroup, so at most one can be on at a time.
		mine.CharacterToggles = GameAssets.Characters.Select(character =>
		{
			var toggle = Build.Ui<Toggle>(character.Name, characters.transform);
			toggle.group = characters;
			var box = Build.Add<UICharacterToggle>(toggle.gameObject);
			box.Character = character;
			// Each UICharacterToggle holds a back reference to the My Cups view and to its own
			// character.
			box.MyCupsView = mine;
			box.CompletedMark = Build.Image("Completed", toggle.transform, "Completed").gameObject;
			return box;
		}).ToArray();
		// The start button targets the outer cups view, not the My Cups tab.
		mine.StartTournamentButton = Build.Button("StartTournament", at, view, "OnTournamentClick");

		var friends = HiddenView<UIFBFriendsView>("FBFriends", root);
		at = friends.transform;
		friends.PreviewParent = view.PreviewParent;
		friends.CupName = Build.Text("CupName", at);
		friends.NotConnectedView = Build.Ui("NotConnectedView", at);
		// Both the not-connected and the connected panels start inactive. The two connect buttons
		// inside call the same OnFacebookClick on the friends view.
		friends.NotConnectedView.SetActive(false);
		friends.FBConnectReward = Build.Button("FBConnectReward", friends.NotConnectedView.transform, friends, "OnFacebookClick");
		friends.FBConnect = Build.Button("FBConnect", friends.NotConnectedView.transform, friends, "OnFacebookClick");
		friends.ConnectedView = Build.Ui("ConnectedView", at);
		friends.ConnectedView.SetActive(false);
		var connected = friends.ConnectedView.transform;
		friends.SelectedProfile = Build.Ui("SelectedProfile", connected);
		friends.SelectedFriendProfilePic = Build.Ui<RawImage>("ProfilePic", friends.SelectedProfile.transform);
		friends.FriendName = Build.Text("FriendName", friends.SelectedProfile.transform);
		friends.DefaultProfilePic = new Texture { name = "Default Profile" };
		friends.CupLevelText = Build.Text("CupLevelText", connected);
		friends.CupLevel = Build.Ui("CupLevel", connected);
		friends.CupLevelIcon = Build.Image("CupIcon", friends.CupLevel.transform);
		friends.Friends = Build.Ui("Friends", connected);
		friends.FriendsParent = friends.Friends.GetComponent<RectTransform>();
		// The profile, cup level and friend list inside the connected panel also start hidden.
		friends.SelectedProfile.SetActive(false);
		friends.CupLevel.SetActive(false);
		friends.Friends.SetActive(false);
		// The friend box is made as a prefab, outside the scene. It carries a RawImage for the
		// picture and a Button whose click calls OnClick on the box itself.
		friends.FbFriendBoxPrefab = Build.Prefab(() =>
		{
			var box = Build.Ui<UIFBFriendBox>("FBFriendBox", null);
			box.ProfilePic = Build.Add<RawImage>(box.gameObject);
			Build.Add<Button>(box.gameObject).onClick.AddPersistentListener(box, "OnClick");
			return box;
		});

		var tabs = Build.Ui<UITabGroup>("Tabs", root);
		// Only the My Cups tab starts on.
		TabControl("MyCupsTab", tabs, mine, true);
		TabControl("FriendsTab", tabs, friends, false);
		view.MyCupsView = mine;
		view.FBFriendsView = friends;
		view.TournamentResetNotification = MenuParts.Notification<UINotificationView>("TournamentResetNotification", root, "Start a new tournament? The saved one will be lost.");
	}

	// A tab of the game's own tab control, in its group, opening its view; as the scene file holds it (group, state).
	static UITabControl TabControl(string name, UITabGroup group, UITabView view, bool on)
	{
		// The tab's image object takes the tab's name, and the name is also used as its sprite
		// name.
		var tab = Build.Add<UITabControl>(Build.Image(name, group.transform, name).gameObject);
		tab.TabView = view;
		// The private fields m_Group and m_IsOn are written by reflection, as a scene file's
		// stored values would be. If either field is renamed, GetField returns null and SetValue
		// throws.
		typeof(UITabControl).GetField("m_Group", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tab, group);
		typeof(UITabControl).GetField("m_IsOn", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tab, on);
		return tab;
	}
}
