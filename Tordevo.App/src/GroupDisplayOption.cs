namespace Tordevo.App
{
    /// <summary>
    /// What a group member's menu offers on the group's page.
    /// </summary>
    public enum GroupDisplayOption
    {
        RemoveUser,
        AddUser,
        ShowGroupAdmin,
        ShowGroupUser
    }
}
