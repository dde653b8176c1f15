/*
 * Holds one row of the mail list as bindable state built from an IMessage. FromMessage copies the
 * plain fields, formats the display values and icons, and registers each ReactiveProperty in one
 * CompositeDisposable so that Dispose releases them together. A lock on the instance guards the
 * disposed flag. The selection methods test that flag under the same lock, so they never write
 * IsSelected once disposal has started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Utility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models
{
public class MailItemModel : IDisposable
{
    /// <summary>
    /// Collects every ReactiveProperty registered in FromMessage so that Dispose(true) can release
    /// them in one call.
    /// </summary>
    private CompositeDisposable _disposable = new CompositeDisposable();

    public long MessageId { get; set; }
    public ReactiveProperty<bool> Read { get; } = new ReactiveProperty<bool>();
    public string Name { get; set; }

    public ReactiveProperty<Xamarin.Forms.ImageSource> ProfileIcon { get; }
        = new ReactiveProperty<Xamarin.Forms.ImageSource>();

    public string Date { get; set; }

    /// <summary>
    /// Raw date value of the message; Date holds only the formatted text shown in the list.
    /// </summary>
    public long TicksOfMilliSecond { get; set; }

    public string Subject { get; set; }

    public ReactiveProperty<string> BodyPreview { get; } = new ReactiveProperty<string>();
    public MessageKind MessageKind { get; set; }
    public ReactiveProperty<bool> Flagged { get; } = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> IsSelected { get; } = new ReactiveProperty<bool>();
    public IconImageInfo StatusIcon { get; set; }
    public IconImageInfo AttachmentIcon { get; set; }
    public int AccountId { get; set; }
    public long FolderId { get; set; }
    public ReactiveProperty<bool> IsHtmlMail { get; set; } = new ReactiveProperty<bool>();
    public bool IsBodyReceived { get; set; }
    public bool IsAttachmentReceived { get; set; }
    public long Uid { get; set; }
    /// <summary>
    /// Read and written only inside lock(this) blocks, in Dispose, IsDisposed and both selection
    /// methods.
    /// </summary>
    private bool _disposed { get; set; }

    /// <summary>
    /// isCallFromGroup is passed through unchanged to the display-name and profile-icon helpers;
    /// accountList is used only to look up the address of the account that owns the message.
    /// </summary>
    public static MailItemModel FromMessage(
        IMessage message, IProfileIconProvider provider,
        List<IAccount> accountList, bool isCallFromGroup = false)
    {
        var model = new MailItemModel
        {
            MessageId = message.MessageId,
            Date = message.GetDisplayDateForMailList(),
            TicksOfMilliSecond = message.Date,
            Subject = message.GetDisplaySubject(),
            AccountId = message.AccountId,
            FolderId = message.FolderId,
            MessageKind = message.MessageKind,
            IsBodyReceived = message.IsBodyReceived,
            Uid = message.Uid
        };
        // Each ReactiveProperty is added to _disposable before or alongside setting its value, so
        // Dispose releases all of them.
        model.Read.AddTo(model._disposable);
        model.Read.Value = message.Read;

        model.ProfileIcon.AddTo(model._disposable);
        model.BodyPreview.AddTo(model._disposable);

        model.BodyPreview.Value = MessageUtility.FormatBodyPreview(message.BodyPreview);
        model.Flagged.AddTo(model._disposable);
        model.Flagged.Value = message.Flag;
        model.IsSelected.AddTo(model._disposable);
        model.IsSelected.Value = false;
        model.StatusIcon =
            new IconImageInfo(message.GetMessageStatusIcon());
        model.AttachmentIcon =
            new IconImageInfo(message.GetAttachmentIcon());
        // All returns true for an empty attachment list, so a message with no attachments counts
        // as fully received.
        model.IsAttachmentReceived = message.Attachment.All(attachment =>
            attachment.IsReceived);
        model.IsHtmlMail.AddTo(model._disposable);
        model.IsHtmlMail.Value = message.ContentType == ContentType.TEXT_HTML;

        // Stays an empty string when accountList is empty, and the display-name and icon helpers
        // then receive that empty address.
        var myAddress = "";
        if (accountList.Count != 0)
        {
            // First throws InvalidOperationException when the list is non-empty but has no entry
            // with the message's AccountId.
            myAddress = accountList.Where(arg => arg.AccountId == message.AccountId)
                .Select(arg => arg.MailAddress).First();
        }

        model.Name = message.GetMessageDisplayName(myAddress, isCallFromGroup);
        model.ProfileIcon.Value = provider.GetImageSource(
            message.GetAddressListForProfileIcon(myAddress, isCallFromGroup));

        return model;
    }


    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag is tested and set under the lock, so repeated or concurrent calls release
        // resources only once; the release itself happens outside the lock.
        lock (this)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        // The finalizer passes false, so the reactive properties are released only by an explicit
        // Dispose call.
        if (disposing)
        {
            _disposable.Dispose();
            _disposable.Clear();
        }
    }

    public bool IsDisposed()
    {
        lock (this)
        {
            return _disposed;
        }
    }

    /// <summary>
    /// メッセージの保存可否の判定
    /// </summary>
    /// <returns>
    /// <c>true</c> / <c>false</c>
    /// </returns>
    public bool CanSaveMessage()
    {
        // Requires both the body and every attachment to be downloaded; for example, a received
        // body with one missing attachment gives false.
        return IsBodyReceived && IsAttachmentReceived;
    }

    public void SetSelected(bool selected)
    {
        lock (this)
        {
            if (_disposed)
            {
                return;
            }

            // Skipped after disposal, because the property may already have been released.
            IsSelected.Value = selected;
        }
    }

    public void Select()
    {
        lock (this)
        {
            if (_disposed)
            {
                return;
            }

            // Flips the current selection, so two calls restore the original state.
            IsSelected.Value = !IsSelected.Value;
        }
    }

    ~MailItemModel()
    {
        Dispose(false);
    }
}
}
