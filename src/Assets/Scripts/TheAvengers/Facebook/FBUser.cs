/*
 * A Facebook user's ID and name, with any other fields in an untyped Hashtable.
 */
using System.Collections;

public class FBUser
{
    public string Id;
    public string Name;
    public Hashtable Fields;

    public FBUser(string id, string name, Hashtable fields)
    {
        Id = id;
        Name = name;
        Fields = fields;
    }
}
