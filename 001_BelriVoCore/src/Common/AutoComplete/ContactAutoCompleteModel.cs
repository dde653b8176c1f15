/*
 * Serves autocomplete entries from the shared contacts cache and tells its owner when that cache
 * refreshes. The constructor gets the cache from the factory, which creates it on first use, and
 * subscribes to its update events. Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.AutoComplete
{
    public class ContactAutoCompleteModel : IAutoCompleteModel, IDisposable
    {
        private Action<ContactsAutoCompleteItemEventValue> ReceiverAction { get; set; }

        private IContactsAutoCompleteItemMessagingCenter Center { get; set; }

        public Action UpdateAutoCompleteItemsAction { private get; set; }

        public ContactAutoCompleteModel()
        {
            Center = ContactsAutoCompleteItemsCacheFactory.GetCache().MessagingCenter;
            // Kept in a property so Unsubscribe receives the same delegate instance. It runs on
            // whichever thread publishes the update.
            ReceiverAction = (v) =>
            {
                if (UpdateAutoCompleteItemsAction != null)
                {
                    UpdateAutoCompleteItemsAction();
                }
            };
            Center.Subscribe(ReceiverAction);
        }

        public async Task<IList<IAutoCompleteItem>> FilterAutoCompleteItemsAsync(string filterText)
        {
            return (await GetAllAutoCompleteItemsAsync()).Where(x => x.IsMatch(filterText)).ToList();
        }

        public async Task<IList<IAutoCompleteItem>> GetAllAutoCompleteItemsAsync()
        {
            // Runs on the thread pool and returns a copy of the cache's items at that moment, so
            // later refreshes don't change the returned list.
            return await Task.Run(() =>
            {
                return ContactsAutoCompleteItemsCacheFactory.GetCache().GetAllItems().ToList();
            });
        }

        public void Dispose()
        {
            Center.Unsubscribe(ReceiverAction);
        }
    }
}
