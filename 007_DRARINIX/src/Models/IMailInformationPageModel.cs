/*
 * Shows mail account information after Initialize is given an AccountManager. Storage usage and
 * mail count each come as a ratio plus detail text, alongside the address and communication
 * method.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core;
using Reactive.Bindings;
using Task = System.Threading.Tasks.Task;

namespace DRARINIX.Models
{
    public interface IMailInformationPageModel : IDisposable
    {
        ReactiveProperty<string> MailAddress { get; }
        ReactiveProperty<double> SizeRatioValue { get; } 
        ReactiveProperty<string> StorageUsageDetails { get; }
        ReactiveProperty<double> NumOfMailsRatioValue { get; } 
        ReactiveProperty<string> NumOfMailsDetails { get; }
        ReactiveProperty<string> CommunicationMethod { get; }

        Task Initialize(AccountManager accountManager);
        void CopyMailAddressToClipboard();
    }
}
