/// <summary>
/// A Facebook permission's name and whether the user granted or declined it.
/// </summary>
public class FBPermission
{
    public enum PermissionStatus
    {
        Granted,
        Declined
    }

    public string Permission;
    public PermissionStatus Status;

    public FBPermission(string permission, PermissionStatus status)
    {
        Permission = permission;
        Status = status;
    }
}
