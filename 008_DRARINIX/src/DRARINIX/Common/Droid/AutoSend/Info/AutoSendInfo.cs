/*
 * Maps auto-send requests that arrive as Android Intents, Bundles or WorkManager Data onto
 * per-variant key names. CreateFromAction picks a concrete AutoSendInfo subclass from the action
 * string and falls back to DummyAutoSendInfo. That subclass supplies every extra key through
 * abstract properties. Each nested helper pairs the subclass with one container and reads or
 * writes values under its keys, so the same field has different names per variant.
 * IntentHelper.ToData copies an incoming Intent into Data and records the action under KeyAction,
 * so CreateAutoSendInfo(Data) can later rebuild the same variant.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using AndroidX.Work;
using BelriVo.Core.Logging;

namespace DRARINIX.Common.Droid.AutoSend.Info
{
    public static class AutoSendInfoExtension
    {
        /// <summary>
        /// nameof gives this key the literal value "KeyAction". Data has no built-in action slot,
        /// so the action is stored as an ordinary string entry under this key.
        /// </summary>
        internal const string KeyAction = nameof(KeyAction);

        public static AutoSendInfo CreateAutoSendInfo(this Intent intent)
        {
            var action = intent.Action;
            // An Intent without an action passes null and therefore yields DummyAutoSendInfo.
            return AutoSendInfo.CreateFromAction(action);
        }

        public static AutoSendInfo CreateAutoSendInfo(this Data data)
        {
            // Data that lacks KeyAction returns null here, which likewise resolves to
            // DummyAutoSendInfo.
            var action = data.GetString(KeyAction);
            return AutoSendInfo.CreateFromAction(action);
        }
    }

    /// <summary>
    /// AutoSendのさまざまなデータをIntentやBundleに格納する仕組みを提供するクラス
    /// </summary>
    public abstract partial class AutoSendInfo
    {
        private const string TAG = nameof(AutoSendInfo);

        /// <summary>
        /// Each subclass supplies this action and the key names below. Values written through one
        /// variant are invisible when read through another, because the keys differ.
        /// </summary>
        protected internal abstract string Action { get; }

        protected abstract string ExtraSendResult { get; }

        protected internal abstract string ActionAutoSendResult { get; }

        protected abstract string ExtraSentMsgId { get; }

        protected abstract string ExtraSendType { get; }

        protected abstract string ExtraSendNumber { get; }

        protected abstract string ExtraMimeType { get; }

        protected abstract string ExtraAccountId { get; }

        protected abstract string ExtraRetryCount { get; }

        /// <summary>
        /// 署名チェックを行うかどうかの値。true時は署名チェックを行い、false時は署名チェックを行わない。
        /// </summary>
        public abstract bool ShouldCheckSignature { get; }

        /// <summary>
        /// Actionに応じたAutoSendInfoのインスタンスを作成
        /// </summary>
        internal static AutoSendInfo CreateFromAction(string action)
        {
            // Only these two exact, case-sensitive action strings map to real variants. Each one
            // equals the Action of the class it creates, so IsActionValid holds for a container
            // carrying that action.
            if ("com.drarinix.android.aumail.ACTION_AUTO_SEND" == action)
            {
                return new GooglePlayAutoSendInfo();
            }

            if ("com.drarinix.android.auemail.ACTION_AUTO_SEND" == action)
            {
                return new AuMarketAutoSendInfo();
            }

            //不正アクションに対してはDummyを使用する
            BelriVo.Core.Logging.Logging.WarningR(TAG, $"CreateFromAction({action}): Invalid action, creating DummyAutoSendInfo!", null);
            // Unknown and null actions both end up here, after a warning is logged.
            return new DummyAutoSendInfo();
        }

        public BundleHelper MakeBundleHelper(BaseBundle bundle)
        {
            return new BundleHelper(this, bundle);
        }

        public IntentHelper MakeIntentHelper(Intent intent)
        {
            return new IntentHelper(this, intent);
        }

        public DataHelper MakeDataHelper(Data data)
        {
            return new DataHelper(this, data);
        }

        public DataBuilder MakeDataBuilder(Data.Builder builder)
        {
            return new DataBuilder(this, builder);
        }

        /// <summary>
        /// Wraps one Intent; the variant held in _outer decides which extra keys are used.
        /// </summary>
        public class IntentHelper
        {
            private readonly AutoSendInfo _outer;
            private readonly Intent _intent;

            protected internal IntentHelper(AutoSendInfo outer, Intent intent)
            {
                _intent = intent;
                _outer = outer;
            }

            public string Action
            {
                get => _intent.Action;
                set => _intent.SetAction(value);
            }

            /// <summary>
            /// This is true only when the Intent's action equals this variant's Action. An action
            /// meant for GooglePlayAutoSendInfo, read through an AuMarketAutoSendInfo helper, gives
            /// false.
            /// </summary>
            public bool IsActionValid => _outer.Action == _intent.Action;

            /// <summary>
            /// The key is the platform RESULT_RECEIVER extra name plus an optional suffix, so
            /// different suffixes address different receivers on one Intent.
            /// </summary>
            public ResultReceiver GetResultReceiver(string extraKeySuffix = "") =>
                (ResultReceiver)_intent.GetParcelableExtra("android.intent.extra.RESULT_RECEIVER" + extraKeySuffix);

            /// <summary>
            /// -1 marks a missing send type; DataHelper.SendType uses the same default.
            /// </summary>
            public int SendType => _intent.GetIntExtra(_outer.ExtraSendType, -1);

            public string SendNumber => _intent.GetStringExtra(_outer.ExtraSendNumber);

            //IntentにSendResultを送る際はintのresultCode
            public int GetSendResult(int defaultValue) => _intent.GetIntExtra(_outer.ExtraSendResult, defaultValue);

            public void PutSendNumber(string sendNumber) => _intent.PutExtra(_outer.ExtraSendNumber, sendNumber);

            public void PutSendType(int sendType) => _intent.PutExtra(_outer.ExtraSendType, sendType);

            public void PutSendResult(int resultCode)
            {
                _intent.PutExtra(_outer.ExtraSendResult, resultCode);
            }

            /// <summary>
            /// Keys come from the variant chosen by the Intent's own action, not from an outer
            /// instance. Data accepts only primitives, strings and their arrays, so addresses and
            /// attachment entries are flattened to string arrays.
            /// </summary>
            internal static Data ToData(Intent intent)
            {
                var infoFromIntent = intent.CreateAutoSendInfo();
                var intentHelper = infoFromIntent.MakeIntentHelper(intent);
                var intentAction = intentHelper.Action;
                var sendNumberValue = intentHelper.SendNumber;
                var intentSendType = intentHelper.SendType;
                var stringToAddresses = AutoSendMsgWorkerImp.GetAddressList(Intent.ExtraEmail, intent);
                var stringCcAddresses = AutoSendMsgWorkerImp.GetAddressList(Intent.ExtraCc, intent);
                var stringBccAddresses = AutoSendMsgWorkerImp.GetAddressList(Intent.ExtraBcc, intent);
                var stringSubject = intent.GetStringExtra(Intent.ExtraSubject);
                var stringText = intent.GetStringExtra(Intent.ExtraText);
                var stringAttachments = AutoSendMsgWorkerImp.GetAttachmentsList(intent);

                var builder = new Data.Builder();
                builder.PutString(AutoSendInfoExtension.KeyAction, intentAction);
                builder.PutString(infoFromIntent.ExtraSendNumber, sendNumberValue);
                // A missing send type is copied through as -1.
                builder.PutInt(infoFromIntent.ExtraSendType, intentSendType);
                builder.PutStringArray(Intent.ExtraEmail, stringToAddresses.ToArray());
                builder.PutStringArray(Intent.ExtraCc, stringCcAddresses.ToArray());
                builder.PutStringArray(Intent.ExtraBcc, stringBccAddresses.ToArray());
                builder.PutString(Intent.ExtraSubject, stringSubject);
                builder.PutString(Intent.ExtraText, stringText);
                builder.PutStringArray(Intent.ExtraStream, stringAttachments.ToArray());

                return builder.Build();
            }
        }

        /// <summary>
        /// BaseBundle covers both Bundle and PersistableBundle. The numeric getters return their
        /// given default when the key is absent.
        /// </summary>
        public class BundleHelper
        {
            private readonly AutoSendInfo _outer;
            private readonly BaseBundle _bundle;

            internal BundleHelper(AutoSendInfo info, BaseBundle bundle)
            {
                _outer = info;
                _bundle = bundle;
            }

            public string SendNumber => _bundle.GetString(_outer.ExtraSendNumber);

            public string MimeType => _bundle.GetString(_outer.ExtraMimeType);

            public int GetAccountId(int defaultValue) => _bundle.GetInt(_outer.ExtraAccountId, defaultValue);

            public long GetSentMessageId(long defaultValue) => _bundle.GetLong(_outer.ExtraSentMsgId, defaultValue);

            public void PutSentMsgId(long messageId) => _bundle.PutLong(_outer.ExtraSentMsgId, messageId);

            public void PutMimeType(string mimeType) => _bundle.PutString(_outer.ExtraMimeType, mimeType);

            public void PutAccountId(int accountId) => _bundle.PutInt(_outer.ExtraAccountId, accountId);

            public void PutSendNumber(string sendNumber) => _bundle.PutString(_outer.ExtraSendNumber, sendNumber);

            public void PutSendType(int sendType) => _bundle.PutInt(_outer.ExtraSendType, sendType);

            public void PutRetryCount(int retryCount) => _bundle.PutInt(_outer.ExtraRetryCount, retryCount);

            public int GetSendType(int defaultValue) => _bundle.GetInt(_outer.ExtraSendType, defaultValue);

            public int GetRetryCount(int defaultValue) => _bundle.GetInt(_outer.ExtraRetryCount, defaultValue);
        }

        /// <summary>
        /// Data is immutable, so _data is reassignable: the Action setter swaps in a rebuilt copy
        /// and leaves the caller's original Data untouched.
        /// </summary>
        public class DataHelper
        {
            private readonly AutoSendInfo _outer;
            private Data _data;

            internal DataHelper(AutoSendInfo info, Data data)
            {
                _outer = info;
                _data = data;
            }

            public string Action
            {
                get => _data.GetString(AutoSendInfoExtension.KeyAction);
                set
                {
                    // PutAll copies every existing entry first, so KeyAction is the only entry
                    // that changes in the new Data.
                    var builder = new Data.Builder().PutAll(_data);
                    builder.PutString(AutoSendInfoExtension.KeyAction, value);
                    _data = builder.Build();
                }
            }

            public bool IsActionValid => _outer.Action == Action;

            public string SendNumber => _data.GetString(_outer.ExtraSendNumber);

            public int SendType => _data.GetInt(_outer.ExtraSendType, -1);

            public int GetRetryCount(int defaultValue) => _data.GetInt(_outer.ExtraRetryCount, defaultValue);

            public int GetAccountId(int defaultValue) => _data.GetInt(_outer.ExtraAccountId, defaultValue);

            public long GetSentMessageId(long defaultValue) => _data.GetLong(_outer.ExtraSentMsgId, defaultValue);

            /// <summary>
            /// This always returns null, because Data cannot hold a ResultReceiver; callers reading
            /// through this helper never get a receiver.
            /// </summary>
            public ResultReceiver GetResultReceiver(string extraKeySuffix = "") => null;
        }

        /// <summary>
        /// Writes into the caller's Data.Builder, and values appear only after Build. Unless the
        /// builder already holds KeyAction, SetAction is needed, or CreateAutoSendInfo on the built
        /// Data returns DummyAutoSendInfo.
        /// </summary>
        public class DataBuilder
        {
            private readonly AutoSendInfo _outer;
            private Data.Builder _dataBuilder;

            internal DataBuilder(AutoSendInfo info, Data.Builder builder)
            {
                _outer = info;
                _dataBuilder = builder;
            }

            public void PutSentMsgId(long messageId) => _dataBuilder.PutLong(_outer.ExtraSentMsgId, messageId);

            public void PutAccountId(int accountId) => _dataBuilder.PutInt(_outer.ExtraAccountId, accountId);

            public void PutSendNumber(string sendNumber) => _dataBuilder.PutString(_outer.ExtraSendNumber, sendNumber);

            public void PutSendType(int sendType) => _dataBuilder.PutInt(_outer.ExtraSendType, sendType);

            public void PutRetryCount(int retryCount) => _dataBuilder.PutInt(_outer.ExtraRetryCount, retryCount);

            public void SetAction(string action) => _dataBuilder.PutString(AutoSendInfoExtension.KeyAction, action);

            public Data Build() => _dataBuilder.Build();
        }
    }
}
