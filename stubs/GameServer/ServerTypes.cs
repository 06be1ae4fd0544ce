// Stand-in for the game's backend client result and record types (online service, not rebuilt):
// ServerCallbackResult<T>, ServerUserInfo, ServerData and FacebookFriendInfo.
using System.Collections.Generic;
using System.Globalization;

// The answer to a server call: code 1 when it went well, -1 when it failed, and its data.
public class ServerCallbackResult<T>
{
	public int code;
	public T data;

	internal ServerCallbackResult(int code, T data)
	{
		this.code = code;
		this.data = data;
	}
}

// The signed-in account as the server describes it.
public class ServerUserInfo
{
	readonly GameServer.Account account;

	internal ServerUserInfo(GameServer.Account account)
	{
		this.account = account;
	}

	// The Facebook user bound to the account, or null.
	public string FacebookID
	{
		get { return account.FacebookID; }
	}
}

// One stored value of the signed-in user.
public class ServerData
{
	public string Key { get; private set; }
	public string Value { get; private set; }

	internal ServerData(string key, string value)
	{
		Key = key;
		Value = value;
	}
}

// A Facebook friend who has an account on the server, with the values stored there when the list was asked for.
public class FacebookFriendInfo
{
	readonly Dictionary<string, string> data;

	public string ID { get; private set; }
	public string Name { get; private set; }

	internal FacebookFriendInfo(string id, string name, Dictionary<string, string> data)
	{
		ID = id;
		Name = name;
		this.data = new Dictionary<string, string>(data);
	}

	// The stored value as a whole number; 0 when it is missing or not a number.
	public int GetIntData(string key)
	{
		string value;
		int number;
		if (key != null && data.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
		{
			return number;
		}
		return 0;
	}
}
