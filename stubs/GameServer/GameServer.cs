// Stand-in for the game's backend client GameServer (online service, not rebuilt): accounts, per-user values
// and Facebook binding kept in memory for the whole run; the host and tests fill and reset that state.
using System;
using System.Collections.Generic;
using System.Linq;

public class GameServer
{
	// An account on the server: its password, the Facebook user bound to it and its stored values.
	internal sealed class Account
	{
		internal string User;
		internal string Password;
		internal string FacebookID;
		internal readonly Dictionary<string, string> Data = new Dictionary<string, string>();
	}

	internal const int OK = 1;
	internal const int Failure = -1;

	// Every account, by user name. Static, so it outlives scene loads.
	internal static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

	static readonly GameServer instance = new GameServer();

	readonly GameServerUser user = new GameServerUser();
	readonly GameServerFacebook facebook = new GameServerFacebook();

	GameServer()
	{
	}

	public static GameServer Instance
	{
		get { return instance; }
	}

	public bool IsLogged
	{
		get { return user.Logged != null; }
	}

	public GameServerUser User
	{
		get { return user; }
	}

	public GameServerFacebook Facebook
	{
		get { return facebook; }
	}

	// Makes (or finds) an account as Create would, bound to a Facebook user when one is named.
	internal static Account AddAccount(string userName, string password, string facebookId = null)
	{
		Account account;
		if (!Accounts.TryGetValue(userName, out account))
		{
			account = new Account { User = userName };
			Accounts[userName] = account;
		}
		account.Password = password;
		if (facebookId != null)
		{
			account.FacebookID = facebookId;
		}
		return account;
	}

	// Forgets every account and signs out.
	internal static void Reset()
	{
		Accounts.Clear();
		instance.user.Logged = null;
	}

	internal static void Answer<T>(Action<ServerCallbackResult<T>> callback, int code, T data)
	{
		if (callback != null)
		{
			callback(new ServerCallbackResult<T>(code, data));
		}
	}
}

// The user part of the server API: sign-in, account creation and per-user values.
public class GameServerUser
{
	internal GameServer.Account Logged;

	internal GameServerUser()
	{
	}

	public ServerUserInfo UserInfo
	{
		get { return Logged == null ? null : new ServerUserInfo(Logged); }
	}

	public void Login(string user, string password, Action<ServerCallbackResult<ServerUserInfo>> callback)
	{
		GameServer.Account account;
		if (user == null || !GameServer.Accounts.TryGetValue(user, out account) || account.Password != password)
		{
			GameServer.Answer<ServerUserInfo>(callback, GameServer.Failure, null);
			return;
		}
		Logged = account;
		GameServer.Answer(callback, GameServer.OK, new ServerUserInfo(account));
	}

	public void Create(string user, string password, Action<ServerCallbackResult<string>> callback)
	{
		if (string.IsNullOrEmpty(user) || password == null || GameServer.Accounts.ContainsKey(user))
		{
			GameServer.Answer<string>(callback, GameServer.Failure, null);
			return;
		}
		GameServer.AddAccount(user, password);
		GameServer.Answer(callback, GameServer.OK, user);
	}

	public void SetData(string key, string value, Action<ServerCallbackResult<ServerData>> callback)
	{
		if (Logged == null || string.IsNullOrEmpty(key))
		{
			GameServer.Answer<ServerData>(callback, GameServer.Failure, null);
			return;
		}
		Logged.Data[key] = value;
		GameServer.Answer(callback, GameServer.OK, new ServerData(key, value));
	}
}

// The Facebook part of the server API: the server checks each access token with Facebook (here the Facebook
// stand-in's FB.UserIdOfToken and FB.Friends).
public class GameServerFacebook
{
	internal GameServerFacebook()
	{
	}

	public void BindUser(string fbAccessToken, Action<ServerCallbackResult<string>> callback)
	{
		var logged = GameServer.Instance.User.Logged;
		var facebookId = FB.UserIdOfToken(fbAccessToken);
		if (logged == null || facebookId == null)
		{
			GameServer.Answer<string>(callback, GameServer.Failure, null);
			return;
		}
		foreach (var other in GameServer.Accounts.Values.Where(a => a != logged && a.FacebookID == facebookId))
		{
			other.FacebookID = null;
		}
		logged.FacebookID = facebookId;
		GameServer.Answer(callback, GameServer.OK, facebookId);
	}

	public void GetFriendsList(string fbAccessToken, Action<ServerCallbackResult<List<FacebookFriendInfo>>> callback)
	{
		var facebookId = FB.UserIdOfToken(fbAccessToken);
		if (GameServer.Instance.User.Logged == null || facebookId == null)
		{
			GameServer.Answer<List<FacebookFriendInfo>>(callback, GameServer.Failure, null);
			return;
		}
		var friends = new List<FacebookFriendInfo>();
		foreach (var friend in FB.Friends)
		{
			var account = GameServer.Accounts.Values.FirstOrDefault(a => a.FacebookID == friend.Id);
			if (account != null)
			{
				friends.Add(new FacebookFriendInfo(friend.Id, friend.Name, account.Data));
			}
		}
		GameServer.Answer(callback, GameServer.OK, friends);
	}
}
