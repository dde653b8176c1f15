/*
 * A disposable picker whose async call takes a string key and returns a ContactPickedResult.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Contacts {
	public interface IContactPicker : IDisposable {
		// 端末の連絡帳アプリを起動する
		Task<ContactPickedResult> PickContactAsync(string key);
	}
}
