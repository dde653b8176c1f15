/*
 * Declares an editor alert with actions, an optional length limit and a hint.
 */
namespace BelriVo.Core.UI.Services
{
    public interface IEditorAlertService
    {
        void Show(string title, string message, EditorAlertAction accept, EditorAlertAction cancel, int? maxLength, string hintText);
    }
}
