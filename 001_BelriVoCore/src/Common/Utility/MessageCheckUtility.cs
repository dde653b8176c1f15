/*
 * Sorts the stored message count into one of three states and shows alert dialogs to match,
 * through a dialog method that subclasses supply. A flag in the system info data makes sure the
 * warning dialog is shown once per crossing of the warning threshold. The flag is cleared again
 * whenever the count falls back below that threshold. CheckMessageCountAsync calls
 * GetMessageCountStateAsync and then acts on the state it returns.
 */
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.Utility
{

    public abstract class MessageCheckUtility
    {

        public static readonly int MaxCountOfMessages = 25000;

        /// <summary>
        /// The warning threshold is 100 below the maximum, so 24900 messages with the values shown.
        /// </summary>
        public static readonly int WarningCountOfMessages = MaxCountOfMessages - 100;

        public enum MessageCountState
        {
            EnoughFree,
            ExceededMaxCount,
            ExceededWarningCount,
        }

        protected abstract bool ShowAlertDialog(string message);

        public async Task CheckMessageCountAsync(CommonDataStore dataStore)
        {
            var state = await GetMessageCountStateAsync(dataStore);

            switch (state)
            {
                // Clearing the flag here lets the warning dialog appear again the next time the
                // count climbs past the threshold.
                case MessageCountState.EnoughFree:
                    {
                        var systemInfoContainer = new SystemInfoContainerBuilder()
                            .ShowedAlertDialogAboutShouldReduceMessage(false)
                            .Build();

                        await dataStore.UpdateSystemInfoDataAsync(systemInfoContainer);
                        break;
                    }
                case MessageCountState.ExceededWarningCount:
                    {
                        var showDialogBefore = (await dataStore.GetSystemInfoDataAsync()).ShowedAlertDialogAboutShouldReduceMessage;
                        // The flag is stored only when ShowAlertDialog returns true. A false
                        // return leaves the flag unset, so the warning is offered again on the
                        // next check.
                        if (!showDialogBefore && ShowAlertDialog(AppCoreResources.MailCountLimitedOverAlertMessage))
                        {
                            var systemInfoContainer = new SystemInfoContainerBuilder()
                                .ShowedAlertDialogAboutShouldReduceMessage(true)
                                .Build();

                            await dataStore.UpdateSystemInfoDataAsync(systemInfoContainer);
                        }
                        break;
                    }
                case MessageCountState.ExceededMaxCount:
                    {
                        // Shown on every check while the count is at or above the maximum. The
                        // return value is ignored and the flag is left as it is.
                        ShowAlertDialog(AppCoreResources.MailCountLimitedOverMessage);
                        break;
                    }
            }
        }

        public static async Task<MessageCountState> GetMessageCountStateAsync(CommonDataStore dataStore)
        {
            var count = await dataStore.GetAllMessageCountAsync();

            // The maximum is tested first because it is the higher limit. For example, 25000 gives
            // ExceededMaxCount, 24950 gives ExceededWarningCount and 24899 gives EnoughFree.
            if (MaxCountOfMessages <= count)
            {
                return MessageCountState.ExceededMaxCount;
            }
            else if (WarningCountOfMessages <= count)
            {
                return MessageCountState.ExceededWarningCount;
            }
            else
            {
                return MessageCountState.EnoughFree;
            }
        }

    }


}
