/*
 * Contact picker that picks nothing: it completes at once with IsPicked false and no key or
 * contact, and Dispose releases nothing.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Contacts
{
    public class NullContactPicker : IContactPicker
    {
        #region IContactPicker Implementation

        public Task<ContactPickedResult> PickContactAsync(string key)
        {
            var pickedResult = new ContactPickedResult(null, false, null);
            return Task.FromResult(pickedResult);
        }
        #endregion

        #region IDisposable Support
        public void Dispose()
        {
        }
        #endregion
    }
}
