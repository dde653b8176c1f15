/*
 * An autocomplete entry: the text to show, the text to insert, and a match test.
 */
namespace BelriVo.Core.Common.AutoComplete {
	public interface IAutoCompleteItem
	{
		string GetDisplayName();
		string GetInputText();
		bool IsMatch(string filterText);
	}
}
