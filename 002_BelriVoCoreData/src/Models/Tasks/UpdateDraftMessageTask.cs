/*
 * Applies a container's ordered list of field updaters to one stored message inside a single write
 * transaction and returns the message in data form. Every updater gets CleanUp with whether the
 * commit succeeded, even when one of them throws. That lets the file-writing updaters delete
 * whichever file is no longer needed.
 */
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class UpdateDraftMessageTask
    {
        MessageUpdateContainer _messageContainer { get; }

        internal UpdateDraftMessageTask(MessageUpdateContainer messageContainer)
        {
            this._messageContainer = messageContainer;
        }

        internal Task<MessageData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return Execute();
            });
        }

        internal MessageData Execute()
        {
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {

                using (var trans = realmWrapper.BeginWrite())
                {

                    // When no message has this id, the method returns null: the transaction is
                    // disposed without a commit, and no updater is applied or cleaned up.
                    var message = realmWrapper.Find<MessageObject>(_messageContainer.MessageId);
                    if (message == null)
                    {
                        return null;
                    }

                    var success = false;
                    // A single size calculator instance is shared by all updaters in this pass.
                    var calculateMethod = new CalculateSearchTableSizeImp();
                    try
                    {
                        // Updaters run in list order, so a later updater for the same field
                        // overwrites an earlier one.
                        foreach (var updater in _messageContainer.UpdateContainer)
                        {
                            updater.ApplyValue(realmWrapper, message, calculateMethod);
                        }
                        trans.Commit();
                        // success becomes true only after Commit returns. If any ApplyValue or the
                        // commit throws, the finally block still gives CleanUp(false) to every
                        // updater before the exception leaves this method, including updaters
                        // whose ApplyValue never ran.
                        success = true;
                    }
                    finally
                    {
                        foreach (var updater in _messageContainer.UpdateContainer)
                        {
                            // CleanUp
                            updater.CleanUp(success);
                        }
                    }
                    // The data form is built inside the using blocks, while the Realm instance is
                    // still open.
                    return message.ToMessageData();
                }
            }
        }
    }
}
