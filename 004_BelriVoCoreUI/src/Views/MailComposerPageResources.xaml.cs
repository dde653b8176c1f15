/*
 * Resource dictionary whose constructor loads the entries declared in its XAML markup.
 */
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	public partial class MailComposerPageResources : ResourceDictionary
	{
		public MailComposerPageResources ()
		{
			InitializeComponent ();
		}
	}
}
