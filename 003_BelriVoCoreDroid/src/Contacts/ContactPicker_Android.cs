/*
 * Turns an Android contact pick into an awaitable result. PickContactAsync registers a broadcast
 * receiver, opens ContactAccessActivity with the caller's key and returns a task. PickedHandler
 * completes that task when the receiver raises ContactPicked. Dispose detaches the handler and
 * cancels a task that is still pending.
 */
using BelriVo.Core.Common.Contacts;
using System.Threading.Tasks;

namespace BelriVo.Core.Droid.Contacts
{
    public class ContactPicker_Android : IContactPicker, System.IDisposable
    {
        bool _disposedValue = false;
        Android.App.Activity _activity;
        PickContactReceiver _receiver;
        TaskCompletionSource<ContactPickedResult> _completionTaskSource;

        /// <summary>
        /// 権限チェック・連絡先の取得・取得した情報のデータ変換
        /// </summary>
        /// <returns></returns>
        public virtual Task<ContactPickedResult> PickContactAsync(string key)
        {
            // The same activity registers the receiver here and unregisters it later in
            // PickedHandler.
            _activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

            _receiver = new PickContactReceiver();

            _receiver.ContactPicked -= PickedHandler;
            _receiver.ContactPicked += PickedHandler;

            // PickedHandler runs only after a broadcast with this exact action string reaches the
            // receiver.
            _activity.RegisterReceiver(_receiver, new Android.Content.IntentFilter("PickContactReceiver.Action"));

            var intent = new Android.Content.Intent(_activity, typeof(ContactAccessActivity));
            intent.PutExtra("ComposeItemGuId", key);
            _activity.StartActivity(intent);

            // Each call replaces the stored source, so only the task from the latest call can be
            // completed or canceled by this object.
            _completionTaskSource = new TaskCompletionSource<ContactPickedResult>();

            return _completionTaskSource.Task;
        }

        /// <summary>
        /// Broadcast受信時の処理 
        /// </summary>
        public void PickedHandler(string composeItemKey, bool isPicked, IContact contact)
        {
            // activityが残る場合もしくは２回発火してしまうので、解除する
            _activity?.UnregisterReceiver(_receiver);

            // After Dispose the receiver is still unregistered, but no result is set, because
            // Dispose has already canceled the task.
            if (!_disposedValue)
            {
                _receiver.ContactPicked -= PickedHandler;

                ContactPickedResult result = new ContactPickedResult(composeItemKey, isPicked, contact);
                _completionTaskSource.SetResult(result);
            }
        }

        #region [IDisposable]

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_receiver != null)
                    {
                        _receiver.ContactPicked -= PickedHandler;
                    }
                    // TrySetCanceled does not change a task that has already completed, so a
                    // delivered contact is kept.
                    _completionTaskSource?.TrySetCanceled();
                }

                // On the finalizer path (disposing false) only this flag is set and managed
                // cleanup is skipped.
                _disposedValue = true;
            }
        }

        ~ContactPicker_Android()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(false);
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
