namespace DRARINIX.Common.Droid.SideMenu
{
    public interface ISideMenuContextWrapper
    {
        object Context { get; }

        string PackageName { get; }
    }
}
