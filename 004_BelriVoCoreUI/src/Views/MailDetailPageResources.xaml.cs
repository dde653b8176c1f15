/*
 * Fills the dictionary with keyed converters and templates for the mail detail page.
 */
using BelriVo.Core.UI.Converters;
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Views {
	public partial class MailDetailPageResources : ResourceDictionary {
		public MailDetailPageResources() {
			InitializeComponent ();
		}
		/// <summary>
		/// Each key must be unique, since Add throws on a duplicate key.
		/// </summary>
		void InitializeComponent() {
			Add ("flagStatusToIconConverter", new FlagStatusToIconConverter ());
			Add ("InvertBoolConverter", new InvertBoolConverter ());
			Add ("StringIsNotEmptyConverter", new StringIsNotEmptyConverter ());
			Add ("MessageKindToTextColorConverter", new MessageKindToTextColorConverter ());
			Add ("MailDetailHeaderTemplate", new ControlTemplate (() => new MailHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate ()));
			Add ("attachmentTemplate", new DataTemplate (LoadAttachmentCell));
		}
	}
}
