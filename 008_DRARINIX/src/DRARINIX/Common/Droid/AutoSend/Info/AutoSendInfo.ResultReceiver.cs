namespace DRARINIX.Common.Droid.AutoSend.Info
{
    public abstract partial class AutoSendInfo
    {
        /// <summary>
        /// The key suffix of the requester's result receiver: none, so the receiver is read from the
        /// standard "android.intent.extra.RESULT_RECEIVER" extra.
        /// </summary>
        public const string IntentExtraKeyResultReceiver = "";
    }
}
