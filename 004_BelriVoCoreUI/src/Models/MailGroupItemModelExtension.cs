/*
 * Decides whether a mail group list item must be refreshed for its group's latest message, and
 * syncs the unread flag in place when that message is unchanged.
 */
using System.Reactive.Linq;
using Acr.UserDialogs;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Reactive.Bindings;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Models {
    public static class MailGroupItemModelExtension {
        public static bool NeedUpdate(this MailGroupItemModel self, IMailGroup group) {
            // With the same message, the unread flag is copied even when false is returned; a
            // changed preview or date still forces an update.
            if (self.MessageId == group.LatestMessage.MessageId) {
                self.HasUnreadMessage.Value = group.HasUnreadMessage;
                return self.BodyPreview.Value != group.LatestMessage.BodyPreview || self.TicksOfMilliSecond != group.LatestMessage.Date;
            } else {
                return true;
            }
        }
    }
}
