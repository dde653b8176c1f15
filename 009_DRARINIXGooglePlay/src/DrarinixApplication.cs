/*
 * Application class that sets up app-wide services: its constructor registers a byte-to-character
 * converter for code page 932 with MimeKit's external hook, OnCreateInternal wraps the base
 * startup in performance log marks, and RegisterDependencies adds the Google Play implementations
 * to the Unity container after the base set. Two factory overrides give the base class a message
 * update service and the OAuth2 client factory map.
 */
using Android.App;
using Android.Runtime;
using BelriVo.Core.Common.AnalyticsService;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.Droid.AnalyticsService.FB;
using BelriVo.Core.Logging;
using BelriVo.Core.Dependency;
using System.Collections.Generic;
using BelriVo.Core.UI.Models.Attachments;
using DRARINIX.GooglePlay.Provider;
using System;
using DRARINIX.GooglePlay.UpdateMessage;
using DRARINIX.Common.Droid;
using DRARINIX.Backup;
using DRARINIX.GooglePlay.Backup;
using DRARINIX.GooglePlay.Utility;
using Unity;
using DRARINIX.GooglePlay.InAppBackup;
using DRARINIX.InAppBackup;
using DRARINIX.OAuth2;

namespace DRARINIX.GooglePlay
{
    /// <summary>
    /// A drarinixApplication class.
    /// </summary>
    [Application(
        Label = "@string/app_name",
        Icon = "@drawable/icon",
        RoundIcon = "@drawable/icon_round",
        Debuggable = DrarinixApplication.Debuggable
    )]
    public class DrarinixApplication : AbstractDrarinixApplication
    {
        /// <summary>
        /// デバッグビルドであるか
        /// </summary>
        private const bool Debuggable = false;

        /// <summary>
        /// ログタグ
        /// </summary>
        private static readonly string LogTag = "DrarinixApplication";

        /// <summary>
        /// Called when create internal.
        /// </summary>
        protected override void OnCreateInternal()
        {
            PerformanceLogger.LogR("DrarinixApplication#OnCreateInternal() [start]");
            Android.Util.Log.Debug(LogTag, "OnCreateInternal");
            // All base startup work happens between the start and end marks, so the gap between
            // the two log lines measures it.
            base.OnCreateInternal();
            PerformanceLogger.LogR("DrarinixApplication#OnCreateInternal() [end]");
        }

        /// <summary>
        /// SJISのバイト列をUTF-8の文字配列に変換する
        /// </summary>
        /// <param name="input">入力</param>
        /// <returns>変換後の文字配列</returns>
        public static char[] ConvertToUtf8FromDrarinixSjis(byte[] input)
        {
            // Delegates to the shared charset converter with its IBM850 option and turns the
            // returned string into a new char array for the caller.
            var result = DRARINIX.Utility.CharsetConvertor.ConvertToUTF8FromSJIS(input,
                DRARINIX.Utility.CharsetConvertor.CharSet.IBM850);
            return result.ToCharArray();
        }

        /// <summary>
        /// <see cref="DrarinixApplication" />のコンストラクタ。
        /// </summary>
        /// <param name="javaReference">javaReference</param>
        /// <param name="transfer">transfer</param>
        public DrarinixApplication(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            // コードページ932の変換関数を登録します
            MimeKit.Utils.External.SetExternalConverter(932, ConvertToUtf8FromDrarinixSjis);
        }

        /// <summary>
        /// This method registers dependencies to the manager.
        /// </summary>
        protected override void RegisterDependencies(DependencyManager manager)
        {
            // Base registrations come first, and in Unity a later registration for the same type
            // replaces the earlier mapping, so the entries below take precedence.
            base.RegisterDependencies(manager);
            // 分析サービスに引き渡すが、確認するためにロギングを挟む
            manager.Container.RegisterSingletonInstance<IAnalyticsService>(new LoggableAnalyticsService(new FirebaseAnalyticsService()));
            // Singleton instances are built once here and shared by every resolve, while the
            // RegisterType lines below produce a new object on each resolve under Unity's default
            // lifetime.
            manager.Container.RegisterSingletonInstance<ISelectedAttachmentProvider>(new DrarinixSelectedAttachmentProvider());
            manager.Container.RegisterType<IMessageUpdateService, MessageUpdateService_Android>();
            manager.Container.RegisterType<IVMessageObserver, VMessageObserverGooglePlay>();
            manager.Container.RegisterSingletonInstance<IExportMessageSizeResultSender>(new GooglePlayGetExportMessageSizeActionResultSender());
            manager.Container.RegisterType<IInAppBackupAction, InAppBackupAction>();
            manager.Container.RegisterType<IInAppRestoreAction, InAppRestoreAction>();
            // The file loader is likewise one shared instance for the whole process.
            manager.Container.RegisterSingletonInstance<BelriVo.Core.Common.Files.IFileLoader>(new FileLoader_Android());
        }

        /// <inheritdoc />
        protected override IMessageUpdateService GetUpdateMessageService()
        {
            // Returns a fresh instance on every call, the same concrete type the container maps to
            // IMessageUpdateService.
            return new MessageUpdateService_Android();
        }

        /// <inheritdoc />
        protected override Dictionary<string, IOAuth2ClientFactory> GetOAuth2ClientFactories()
        {
            // Builds a new map on each call, holding one factory under the key google_drive that
            // is configured with the Google Play client id and redirect URI constants.
            var result = new Dictionary<string, IOAuth2ClientFactory>();
            result.Add("google_drive", new GoogleDriveOAuth2ClientFactory(OAuth2.GooglePlayOAuth2Constants.GoogleDriveOAuthClientId, OAuth2.GooglePlayOAuth2Constants.GoogleDriveOauthRedirectUri));
            return result;
        }
    }
}
