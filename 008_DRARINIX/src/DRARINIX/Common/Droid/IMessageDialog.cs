namespace DRARINIX.Common.Droid
{
    public interface IMessageDialog
    {
        void ShowMessageDialog(string message);
    }
}
