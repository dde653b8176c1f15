/*
 * Declares what a mail detail page view model must offer: a page model, a parameterless reload
 * event, disposal, and reply, flag, delete, save and copy-edit operations, three of them returning
 * tasks.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailComposer;
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public delegate void MailDetailPageReloadDetailItemsEvent();

    public interface IMailDetailPageViewModel : IDisposable
    {
        IMailDetailPageModel Model { get; }

        event MailDetailPageReloadDetailItemsEvent ReloadDetailItemsEvent;

        Task CreateReplyMail();

        void FlagMail();

        Task DeleteMail();

        Task SaveMail();

        void CreateMailCopyEdit();
    }
}
