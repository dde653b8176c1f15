using System;
using System.Reactive.Disposables;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Utility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// List entry for one mail group: the messages of one folder exchanged with one address set,
    /// shown through the group's latest message.
    /// </summary>
    public class MailGroupItemModel : IDisposable
    {
        private CompositeDisposable _disposable = new CompositeDisposable();

        public IAccount Account { get; set; }
        public IFolder Folder { get; set; }
        public long MessageId { get; set; }
        public string AddressHash { get; set; }
        public string Name { get; set; }
        public string Date { get; set; }
        public long TicksOfMilliSecond { get; set; }
        public string Subject { get; set; }
        public MessageKind MessageKind { get; set; }
        public ReactiveProperty<Xamarin.Forms.ImageSource> ProfileIcon { get; } = new ReactiveProperty<Xamarin.Forms.ImageSource>();
        public ReactiveProperty<string> BodyPreview { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> HasUnreadMessage { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSelected { get; } = new ReactiveProperty<bool>();
        private bool _disposed;

        public static MailGroupItemModel FromMailGroup(IAccount account, IFolder folder, IMailGroup mailGroup, IProfileIconProvider provider)
        {
            var message = mailGroup.LatestMessage;
            var model = new MailGroupItemModel
            {
                Account = account,
                Folder = folder,
                MessageId = message.MessageId,
                AddressHash = message.AddressHash,
                Date = message.GetDisplayDateForMailList(),
                TicksOfMilliSecond = message.Date,
                Subject = message.GetDisplaySubject(),
                MessageKind = message.MessageKind,
                Name = message.GetMessageDisplayName(account?.MailAddress ?? "", true),
            };
            model.ProfileIcon.AddTo(model._disposable);
            model.BodyPreview.AddTo(model._disposable);
            model.HasUnreadMessage.AddTo(model._disposable);
            model.IsSelected.AddTo(model._disposable);
            model.BodyPreview.Value = message.BodyPreview;
            model.HasUnreadMessage.Value = mailGroup.HasUnreadMessage;
            model.ProfileIcon.Value = provider.GetImageSource(message.GetAddressListForProfileIcon(account?.MailAddress ?? "", true));
            return model;
        }

        public void SetSelected(bool selected)
        {
            lock (this)
            {
                if (_disposed)
                {
                    return;
                }
                IsSelected.Value = selected;
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
            }
            _disposable.Dispose();
        }
    }
}
