/*
 * A disposable source of autocomplete items that can list all of them or filter them by text, both
 * asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.AutoComplete {
	public interface IAutoCompleteModel : IDisposable
	{
		Task<IList<IAutoCompleteItem>> GetAllAutoCompleteItemsAsync();
		Task<IList<IAutoCompleteItem>> FilterAutoCompleteItemsAsync(String filterText);
		/// <summary>
		/// Write-only, so the model keeps the one Action it is handed.
		/// </summary>
		Action UpdateAutoCompleteItemsAction { set; }
	}
}
