/*
 * Debug view model that sends a test push through ITestPushSender and shows three UIDs read from
 * MImapStore. The constructor sets an empty transaction id and a zero-second delay and reads the
 * UIDs once. Each SendPush builds the payload, waits the requested delay, sends, shows the bytes
 * as hex, and re-reads the UIDs a second later.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using Prism.Commands;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace DRARINIX.Debug.ViewModels
{
    public class DebugPushSenderPageViewModel
    {
        public ReactiveProperty<string> TransactionId { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> Delay { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> Message { get; } = new ReactiveProperty<string>();

        public DelegateCommand SendPushCommand { get; }
        public ReactiveProperty<string> UnfetchedUid { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> FetchingUid { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> LatestUid { get; } = new ReactiveProperty<string>();
        private ITestPushSender _pushSender { get; }

#pragma warning disable PC001 // API not supported on all platforms
        [Preserve(Conditional = true)]
        public DebugPushSenderPageViewModel() { }

        public DebugPushSenderPageViewModel(ITestPushSender pushSender)
        {
            _pushSender = pushSender;
            TransactionId.Value = "";
            Delay.Value = "0";
            SendPushCommand = new DelegateCommand(SendPush);
            RefreshUids();
        }

        private async void SendPush()
        {
            var data = BuildWspData(TransactionId.Value);
            // Each byte becomes lowercase hex right-aligned to two characters with space padding,
            // joined by commas; bytes 0x8c and 0x0a give "8c, a". The payload is never empty, so
            // Aggregate always has a first element.
            var dataText = data.Select((b)=>string.Format("{0,2:x}", b)).Aggregate((a, b) => a + "," + b);
            int delay;
            // Text that does not parse leaves delay at 0, so the push is sent immediately.
            int.TryParse(Delay.Value, out delay);

            Message.Value = string.Format("Send {0} seconds later...", delay);
            await Task.Delay(TimeSpan.FromSeconds(delay));
            _pushSender.Send(data);
            Message.Value = "Push was sent : " + dataText;
            await Task.Delay(TimeSpan.FromSeconds(1));
            RefreshUids();
        }

        private void RefreshUids()
        {
            // A new store is created on every refresh, and the labels show what it returns at that
            // moment.
            var mImapStore = new MImapStore();
            UnfetchedUid.Value = $"UnfetchedUid = {mImapStore.GetUnfetchedUid()}";
            FetchingUid.Value = $"FetchingUid = {mImapStore.GetFetchingUid()}";
            LatestUid.Value = $"LatestUid = {mImapStore.GetLatestUid()}";
        }

        private byte[] BuildWspData(string transactionId)
        {
            // Three fixed leading bytes, then the transaction id as UTF-8, then one zero byte; an
            // empty id yields four bytes.
            var result = new List<byte>(){ 0x8c, 0x82, 0x98 };
            result.AddRange(System.Text.Encoding.UTF8.GetBytes(transactionId));
            result.Add(0x00);
            return result.ToArray();
        }
    }
#pragma warning restore PC001
}
