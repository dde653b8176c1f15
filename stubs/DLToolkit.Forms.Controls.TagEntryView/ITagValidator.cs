// Stand-in for DLToolkit.Forms.Controls.TagEntryView (ITagValidator): not the real library; turns typed
// text into a tag item, or null when the text is not a valid tag.
namespace DLToolkit.Forms.Controls
{
    public interface ITagValidator
    {
        object ValidateAndCreate(string tag);
    }
}
