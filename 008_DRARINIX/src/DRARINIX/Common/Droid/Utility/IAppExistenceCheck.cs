namespace DRARINIX.Common.Droid.Utility
{
    public interface IAppExistenceCheck
    {
        bool IsAppExist(string packageName);
    }
}
