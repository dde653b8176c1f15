/*
 * Builds small carousel entries holding a message ID and date, and adds extensions that let a
 * reactive collection of detail page view models grow or shrink at either end. Every removal
 * disposes a view model before dropping it, so the collection owns its items' lifetime.
 */
using Prism.Commands;
using Prism.Navigation;
using System.Linq;
using BelriVo.Core.UI.Models;
using BelriVo.Core.DataStore;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.Services;
using BelriVo.Core.Utility;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailDetailCarouselItem
    {
        public long MessageId { get; set; }

        public long Date { get; set; }

        public static MailDetailCarouselItem FromMessage(IMessage message) =>
          new MailDetailCarouselItem()
          {
              MessageId = message.MessageId,
              Date = message.Date,
          };

        /// <summary>
        /// Takes Date from TicksOfMilliSecond, whereas FromMessage copies the message's Date
        /// property.
        /// </summary>
        public static MailDetailCarouselItem FromMailItem(MailItemModel item) =>
          new MailDetailCarouselItem()
          {
              MessageId = item.MessageId,
              Date = item.TicksOfMilliSecond,
          };
    }

    internal static class IMailDetailPageViewModelCollectionExtension
    {
        public static void AddFirst(this ReactiveCollection<IMailDetailPageViewModel> self, IMailDetailPageViewModel item)
        {
            // Inserting at index 0 shifts every existing item one place right.
            self.Insert(0, item);
        }

        public static void RemoveFirst(this ReactiveCollection<IMailDetailPageViewModel> self)
        {
            // An empty collection yields null, so removal on it does nothing.
            var target = self.FirstOrDefault();
            if (target != null)
            {
                // Dispose runs before Remove, so collection-change subscribers receive an already
                // disposed item.
                target.Dispose();
                self.Remove(target);
            }
        }

        public static void AddLast(this ReactiveCollection<IMailDetailPageViewModel> self, IMailDetailPageViewModel item)
        {
            self.Add(item);
        }

        public static void RemoveLast(this ReactiveCollection<IMailDetailPageViewModel> self)
        {
            var target = self.LastOrDefault();
            if (target != null)
            {
                target.Dispose();
                self.Remove(target);
            }
        }

        public static void RemoveAll(this ReactiveCollection<IMailDetailPageViewModel> self)
        {
            foreach (var item in self)
            {
                // Items are disposed while the collection is still intact; Clear then empties it
                // in one reset.
                item.Dispose();
            }
            self.Clear();
        }
    }
}
