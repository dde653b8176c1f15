using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.SyncOperation;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// The contract for every read and write against the on-device database. Collection lookups
    /// either return results in argument order or skip missing items, as each method's own summary
    /// states. Many writes take a FilterConditionContainer so that filter membership can be
    /// re-evaluated after the change.
    /// </summary>
    public interface ILocalDataService
    {
        // Fetching folders

        /// <summary>
        /// フォルダを新規作成する。
        /// サーバーからフォルダ一覧を取得し、フォルダを一括作成する場合に使用する。
        /// キーが一致するフォルダが既に存在するならば何もしない。
        /// キーは、アカウントID、親フォルダID、サーバーフォルダ名。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Task<IList<FolderData>> CreateFolderAsync(IList<FolderData> data);
        /// <summary>
        /// アカウントに紐づくフォルダのリストを取得する。
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        Task<IList<FolderData>> GetFolderListAsync(int accountId);

        /// <summary>
        /// フォルダIDのリストを指定し、フォルダのリストを取得する。
        /// 順番は引数と同じものを返す。
        /// フォルダが存在しなかった場合、Nullを返す。
        /// </summary>
        /// <param name="folderIds"></param>
        /// <returns></returns>
        Task<IList<FolderData>> GetFolderListAsync(IList<long> folderIds);

        /// <summary>
        /// フォルダIDのリストを指定し、フォルダの未読数のリストを取得する。
        /// 順番は引数と同じものを返す。
        /// </summary>
        /// <param name="folderIds"></param>
        /// <returns></returns>
        Task<IList<FolderMessageData>> GetFolderMessageCountListAsync(IList<long> folderIds);
        /// <summary>
        /// フォルダIDを指定し、フォルダを取得する。
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        Task<FolderData> GetFolderAsync(long folderId);
        /// <summary>
        // レガシーコード、ILMessageServiceのCountMessagesのから使用される
        // ※実質フォルダ内の未読数取得API
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        Task<int> GetMessageCountAsync(long folderId);

        /// <summary>
        /// アプリ起動時　メッセージ一覧取得
        /// 検索条件無し
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        IObservable<MessageData> GetMessageListRx(long folderId, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo, CancellationToken token);

        // フォルダIDリストにあるフォルダのメッセージ取得
        IObservable<MessageData> GetMessageListRxFolderIds(HashSet<long> folderIds, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo);

        /// <summary>
        /// フォルダIDを指定せず、
        /// 検索条件からExpireを使用して、メッセージ一覧を取得する。
        /// 取得条件がExpireの場合、
        /// 指定日数以降のメッセージを取得し、Bodyが空のメッセージをすべて取得する。
        /// </summary>
        /// <param name="numOfExpireDays"></param>
        /// <param name="expireDateUsingType"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        IObservable<MessageData> GetMessageListRxByExpireDays(int numOfExpireDays, long folderId, ExpireDateUsingType expireDateUsingType = ExpireDateUsingType.Normal, MessageLoadOptionData option = null);

        // Accounts
        /// <summary>
        /// アカウントを作成する。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Task<AccountData> CreateAccountAsync(AccountData data);
        /// <summary>
        /// アカウントを更新する。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Task<AccountData> UpdateAccountAsync(AccountData data);

        /// <summary>
        /// アカウントを削除する。
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        Task<int> DeleteAccountAsync(int accountId);
        /// <summary>
        /// 全アカウントを取得する。
        /// </summary>
        /// <returns></returns>
        Task<IList<AccountData>> GetAccountListAsync();

        /// <summary>
        /// メールを追加する。
        /// </summary>
        /// <param name="messages"></param>
        /// <returns></returns>
        IObservable<MessageData> AddMessageRx(IList<MessageData> messages, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// メッセージID、UID、HashKey、メッセージのいずれかを条件として、メールを取得する。
        /// 指定した[ID,Uid,Hashkey]に対応するメールがなければ、そのIDの返却はスキップされる。
        /// </summary>
        /// <param name="msgIds"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        IObservable<MessageData> GetMessageRx(IList<long> msgIds, MessageLoadOptionData option = null);

        // Update messages
        /// <summary>
        /// 指定されたフラグ情報を更新する。
        /// </summary>
        /// <param name="flagsContainers"></param>
        /// <returns></returns>
        IObservable<MessageData> UpdateMessageFlagsRx(IList<FlagsContainer> flagsContainers, FilterConditionContainer filterConditionContainer);

        /// <summary>
        // メッセージIDの指定範囲の値に含まれるUIDを指定して、該当するメッセージのスレッドを取得する。
        // 例：id 2～3、uid[10~20]の時、条件は、[ [2,10] [2,11]～[2,20] [3,10]～[3,20]]
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="uids"></param>
        /// <returns></returns>
        IObservable<MessageData> GetMessageByUidRx(long folderId, IList<long> uids);

        /// <summary>
        /// フォルダIDと指定した日時から、以降のIDのリストを返す
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="afterDate"></param>
        /// <returns></returns>
        Task<IEnumerable<UidData>> GetUidListInFolderAsync(long folderId, long afterDate, long beforeDate = long.MaxValue);

        /// <summary>
        // BodyStructureを取得していない最新のUidを取得する
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        Task<IEnumerable<UidData>> GetBodyStructureUnReceivedAsync(long folderId, int num);

        /// <summary>
        // Bodyを全取得していない最新のUidを取得する
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="date"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        Task<IEnumerable<UidData>> GetAllPartUnReceivedAsync(long folderId, long date, int num);

        /// <summary>
        /// メールのタイトル、差出人、宛先、CC、BCC、本文を更新する。
        /// サーバーから取得した情報をローカルデータベースに反映する場合に使用する。
        /// </summary>
        /// <param name="messageBody"></param>
        /// <param name="filterConditionContainer"></param>
        /// <returns></returns>
        IObservable<MessageData> UpdateMessageBodyRx(MessageData messageBody, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// 指定した下書きメールのタイトル、差出人、宛先、CC、BCC、本文を更新する。
        /// サーバーにアップロードする前の中間情報をローカルデータベースに反映する場合に使用する。
        /// </summary>
        /// <param name="messageUpdateContainer"></param>
        /// <returns></returns>
        Task<MessageData> UpdateDraftMessageAsync(MessageUpdateContainer messageUpdateContainer);

        /// <summary>
        /// メールを更新する。
        /// </summary>
        /// <param name="messageContainer"></param>
        /// <param name="filterConditionContainer"></param>
        /// <returns></returns>
        Task<IList<MessageData>> UpdateMessagesAsync(IList<MessageUpdateContainer> messageContainer, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// メール更新用コンテナビルダー（引数付き）を取得する。
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        ILocalDataServiceMessageUpdaterContainerBuilder GetMessageUpdateContainerBuilder(long messageId);

        /// <summary>
        /// メールを削除する
        /// </summary>
        /// <param name="messageIds"></param>
        /// <returns> 削除されたメールの一覧を返す</returns>
        Task<IList<long>> DeleteMessagesAsync(IList<long> messageIds);

        /// <summary>
        /// メールを移動する。
        /// </summary>
        /// <param name="messageIds"></param>
        /// <param name="dstFolderId"></param>
        /// <param name="clearUid">trueのとき、移動後のメールのuid を未設定にする</param>
        /// <param name="filterConditionContainer"></param>
        /// <returns>移動されたメールの一覧を返す</returns>
        Task<IList<MessageData>> MoveMessageAsync(IList<long> messageIds, long dstFolderId, bool clearUid, FilterConditionContainer filterConditionContainer, ICustomMoveOperation operation = null);
        /// <summary>
        /// メールをコピーする。
        /// </summary>
        /// <param name="messageIds"></param>
        /// <param name="dstFolderId"></param>
        /// <param name="filterConditionContainer"></param>
        /// <param name="token"></param>
        /// <returns>挿入されたメールの一覧を返す</returns>
        Task<IList<MessageData>> CopyMessageAsync(IList<long> messageIds, long dstFolderId, FilterConditionContainer filterConditionContainer, CancellationToken token);

        /// <summary>
        /// 引数で指定したFolderを削除する
        /// </summary>
        /// <param name="folderIds"></param>
        Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds);

        /// <summary>
        /// メールを取得する。
        /// </summary>
        /// <param name="filterId"></param>
        /// <param name="num"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        IObservable<MessageData> GetMessageListByFilterIdRx(long filterId, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo);

        /// <summary>
        /// フォルダの名前を変更する
        /// </summary>
        /// <param name="folder"></param>
        Task<FolderData> RenameFolderAsync(FolderData folder, string newFolderName);

        /// <summary>
        /// 指定されたフォルダのサーバー上の未読数を更新する。
        /// 引数がコレクションであるように見えるが、これは実装の事情による。
        /// </summary>
        /// <param name="folderList"></param>
        /// <param name="remoteUnreadCountList"></param>
        Task<IList<FolderData>> UpdateRemoteUnreadCountAsync(IList<FolderData> folderList, IList<int> remoteUnreadCountList);

        // -- Attachment
        /// <summary>
        /// 添付ファイルを追加する。
        /// </summary>
        /// <param name="msgId"></param>
        /// <param name="attachments"></param>
        Task<IList<AttachmentData>> AddAttachmentAsync(long msgId, IList<AttachmentData> attachments, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// 添付ファイルを削除する。
        /// </summary>
        /// <param name="msgId"></param>
        /// <param name="attachments"></param>
        Task<bool> RemoveAttachmentAsync(long msgId, IList<AttachmentData> attachments, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// 添付ファイルのサーバーから取得したサイズを更新する。
        /// </summary>
        /// <param name="attachmentUrl"></param>
        /// <param name="size"></param>
        Task<AttachmentData> UpdateAttachmentReceivedAsync(string attachmentUrl, int size);

        /// <summary>
        /// 添付ファイルの種類を更新する。
        /// </summary>
        /// <param name="attachmentUrl"></param>
        /// <param name="type"></param>
        Task<AttachmentData> UpdateAttachmentTypeAsync(string attachmentUrl, int type, FilterConditionContainer container);

        /// <summary>
        /// 添付ファイルのサーバー上のデータがサイズ範囲を超えているならば、サイズに-1を代入する。
        /// </summary>
        /// <param name="attachmentUrl"></param>
        /// <returns></returns>
        Task<AttachmentData> UpdateAttachmentSizeOverAsync(string attachmentUrl, int size);

        /// <summary>
        /// UrlをキーとしてメールIDから添付情報を取得する。
        /// </summary>
        /// <param name="attachmentUrl"></param>
        /// <returns></returns>
        Task<AttachmentData> GetAttachmentDataByUrlAsync(string attachmentUrl);

        /// <summary>
        /// フィルターを作成する。
        /// </summary>
        /// <returns></returns>
        Task<FilterData> CreateFilterAsync(FilterData data);

        /// <summary>
        /// フィルタリング条件を適用する
        /// </summary>
        /// <param name="filterId"></param>
        Task<FilterData> ApplyFilteringRulesAsync(long filterId, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// 指定したメールの post_sort を-255にする
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        Task ResetFilteredMessageAsync(long messageId, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// フィルターのスレッド設定を更新する。
        /// </summary>
        /// <param name="filterId"></param>
        /// <param name="isMailGroupMode"></param>
        /// <returns></returns>
        Task<FilterData> UpdateIsMailGroupModeOnFilterAsync(long filterId, bool isMailGroupMode);

        /// <summary>
        /// フィルター一覧を取得する。
        /// </summary>
        /// <returns></returns>
        Task<IList<FilterData>> GetFilterListAsync();

        /// <summary>
        /// フィルターレコードのリストを指定して各フィルターの未読数を返す
        /// </summary>
        /// <param name="filterIds"></param>
        /// <returns></returns>
        Task<IList<FilterMessageData>> GetFilterUnreadCountListAsync(IList<int> filterIds);

        /// <summary>
        /// フォルダーのスレッド設定を更新する。
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="isMailGroupMode"></param>
        /// <returns></returns>
        Task<FolderData> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode);

        /// <summary>
        ///  メールの本文をPlainText形式で取得する。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Task<string> GetMessageBodyDataAsync(MessageData data);

        /// <summary>
        /// メールのBodyOriginalDataを取得する。
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        Task<byte[]> GetMessageBodyOriginalDataAsync(long msgId);

        /// <summary>
        /// メールの本文をHtml形式から文字列を抜き出す。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Task<string> GetHtmlInnerTextAsync(MessageData data);

        /// <summary>
        /// フィルターを削除する。
        /// また、削除するフィルターを指していたメールをすべて、-255から255に更新する。
        /// これにより、フィルターに該当しないメールは一覧に表示されるようになる。
        /// </summary>
        Task DeleteFilterAsync(FilterData filter);

        /// <summary>
        /// フィルターを更新する。
        /// </summary>
        Task<FilterData> UpdateFilterAsync(FilterData filter);

        /// <summary>
        /// 検索条件からメールを検索する
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        IObservable<MessageData> SearchMessageRx(OperateConditionData condition, FilterConditionContainer filterConditionContainer, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option);

        /// <summary>
        /// 検索結果なのかを判定する
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<bool> IsInSearchResultAsync(OperateConditionData condition, MessageData message, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// フィルタに属するなのかを判定する
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<bool> IsInFilterAsync(FilterData filter, MessageData message);

        /// <summary>
        /// メールの情報をから本文と添付ファイルの情報を削除する
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        Task<bool> UpdateMessageRemovedAsync(long msgId);

        /// <summary>
        /// 指定したフォルダ内のApiの一覧を返す。
        /// 完結メールグループ（通常一つのメール）の場合は最上位に含まれているアドレス(Toか差出人のメアド)、
        /// スレッドなどのメールグループの場合は加工されたスレッドのタイトルを返す。
        /// 
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        IObservable<MailGroupData> GetMailGroupInFolderRx(long folderId, int num, long olderTo);

        /// <summary>
        /// 指定したフォルダ内におけるApiの配下のメールのリストを返す。
        /// 
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="addressHash"></param>
        /// <param name="num"></param>
        /// <param name="option"></param>
        /// <param name="olderTo"></param>
        /// <returns></returns>
        IObservable<MessageData> GetMessageListInMailGroupRx(long folderId, string addressHash, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo);

        /// <summary>
        /// 指定したフォルダ内において指定したAPIの場所が最上位のメールグループがあれば返す。無ければ null を返す
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="addressHash"></param>
        /// <returns></returns>
        Task<MailGroupData> GetMailGroupInFolderWithAddressHash(long folderId, string addressHash);

        /// <summary>
        /// 指定したフィルタ内のApiの一覧を返す。
        /// </summary>
        /// <param name="filterId"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        IObservable<MailGroupData> GetMailGroupInFilterRx(long filterId, int num, long olderTo);

        /// <summary>
        /// 指定したフィルタ内において指定したAPIの場所が最上位のメールグループのAPIの配下のメールのリストを返す。
        /// </summary>
        /// <param name="filterId"></param>
        /// <param name="addressHash"></param>
        /// <param name="num"></param>
        /// <param name="option"></param>
        /// <param name="olderTo"></param>
        /// <returns></returns>
        IObservable<MessageData> GetFilterMessageListInMailGroupRx(long filterId, string addressHash, int num, HashSet<long> messageIdFilter, MessageLoadOptionData option, long olderTo);

        /// <summary>
        /// メールIDが指定されているメールのUIDを一括更新する
        /// </summary>
        /// <param name="messageIdAndUid"></param>
        Task<bool> UpdateUidWithMessageId(Dictionary<long, long> messageIdAndUid);

        /// <summary>
        /// 送信したメールの結果とメールＩＤをもとに、メールを更新する。
        /// </summary>
        /// <param name="sentResultContainers"></param>
        /// <param name="filterConditionContainer"></param>
        /// <returns></returns>
        Task<IList<MessageData>> UpdateMessagesForSentResultAsync(IList<SentResultContainer> sentResultContainers, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// 指定したURLをもとにメッセージを列挙する。
        /// </summary>
        /// <param name="attachmentUrl"></param>
        /// <returns></returns>
        Task<IList<MessageData>> GetMessagesByAttachmentUrl(string attachmentUrl);

        /// <summary>
        /// メール件数を取得する
        /// </summary>
        /// <returns></returns>
        Task<int> GetAllMessageCountAsync();

        /// <summary>
        /// 引数に指定したIDのフォルダを更新する
        /// </summary>
        /// <param name="folderContainer"></param>
        /// <returns></returns>
        Task<IList<FolderData>> UpdateFolderAsync(IEnumerable<FolderUpdateContainer> folderContainer);

        /// <summary>
        /// キー情報のみを持つフォルダ更新用コンテナビルダー（引数付き）を取得する。
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        ILocalDataServiceFolderUpdaterContainerBuilder GetFolderUpdateContainerBuilder(long folderId);

        /// <summary>
        /// 指定したフォルダ間のメールの振り分け設定一覧を返す
        /// </summary>
        /// <param name="folderIds"></param>
        /// <returns></returns>
        Task<IList<DistributionData>> GetDistributionListAsync(IEnumerable<long> folderIds);
        
        /// <summary>
        /// 指定したメッセージの配布を行なう
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        Task<DistributionResultData> DistributeMessageAsync(long messageId);
        
        /// <summary>
        /// 指定したフィールド条件と重複する条件を返す
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="fieldConditionList"></param>
        /// <returns></returns>
        Task<IList<DuplicationResultData>> GetDuplicateConditionsAsync(int accountId, IList<FieldConditionData> fieldConditionList);

        /// <summary>
        /// 指定したフォルダー内のメールを並列で配布処理する
        /// </summary>
        /// <param name="sourceFolders"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        IObservable<(MessageData Message, DistributionResultData Result)> DistributeFolderRx(IList<long> sourceFolders, CancellationToken cancellationToken);

        /// <summary>
        /// バックアップ情報をデータベースに格納する（新規作成もする）
        /// </summary>
        /// <param name="backupData"></param>
        /// <returns></returns>
        Task<BackupInfoData> UpdateBackupInfoAsync(BackupInfoData backupData);

        /// <summary>
        /// データベースからバックアップ情報を取得する
        /// </summary>
        /// <returns></returns>
        Task<BackupInfoData> GetBackupInfoAsync();

        /// <summary>
        /// バックアップサイズを格納する。
        /// </summary>
        /// <param name="backupData"></param>
        /// <returns></returns>
        Task<BackupInfoData> UpdateBackupSizeAsync(BackupInfoData backupData);

        /// <summary>
        /// 古いメール削除通知が必要かを格納する。
        /// </summary>
        /// <param name="backupData"></param>
        /// <returns></returns>
        Task<BackupInfoData> UpdateBackupNeedNotifyShouldReduceMailDataAsync(BackupInfoData backupData);

        /// <summary>
        /// データベースにメールアドレス一覧を作成する。
        /// </summary>
        /// <param name="infoAddressDataList"></param>
        /// <returns></returns>
        Task<bool> CreateInfoAddressListAsync(IList<string> infoAddressDataList);

        /// <summary>
        /// データベースからメールアドレス一覧を取得する
        /// </summary>
        /// <returns></returns>
        Task<IList<string>> GetInfoAddressListAsync();

        /// <summary>
        /// 指定されたメールアドレス一覧を登録し、既存の値を削除する。
        /// </summary>
        /// <param name="definedProfileIconData"></param>
        /// <returns></returns>
        Task<bool> CreateDefinedProfileIconListAsync(IEnumerable<DefinedProfileIconData> definedProfileIconData);

        /// <summary>
        /// プロフィールアイコンとして登録されているメールアドレス一覧を取得する。
        /// </summary>
        /// <returns></returns>
        Task<IList<DefinedProfileIconData>> GetDefinedProfileIconListAsync();

        /// <summary>
        /// プロフィールアイコンにファイル名を紐づける。
        /// </summary>
        /// <param name="address"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        Task<DefinedProfileIconData> RegisterDefinedProfileIconFileAsync(string address, string fileName);

        /// <summary>
        /// 更新情報を新規作成する
        /// </summary>
        /// <returns></returns>
        Task<UpdateInformationData> CreateUpdateInformationAsync(UpdateInformationData infoForEachDeviceData);

        /// <summary>
        /// 更新情報を取得する。
        /// </summary>
        /// <returns></returns>
        Task<UpdateInformationData> GetUpdateInformationAsync();

        /// <summary>
        /// サーバー通知読み込み状態を新規作成する。
        /// </summary>
        /// <returns></returns>
        Task<NotifyUpdateSettingData> CreateNotifyUpdateSettingAsync(UpdateNotificationSettingsContainer container);

        /// <summary>
        /// サーバー通知読み込み状態を取得する。
        /// </summary>
        /// <returns></returns>
        Task<NotifyUpdateSettingData> GetNotifyUpdateSettingAsync();

        // Settings

        /// <summary>
        /// 指定したIDのSettingsObjectを更新する。
        /// 指定したObjectがnullの場合、IDが1のSettingsObjectを使用する。
        /// IDが1のObjectが存在しない場合、データベースから削除されている可能性があるので、
        /// 新規で作成する。
        /// </summary>
        /// <param name="settingsContainer"></param>
        /// <returns></returns>
        Task<SettingsData> UpdateSettingsDataAsync(SettingsContainer settingsContainer);

        /// <summary>
        /// 指定したIDのSettingsObjectを取得する。
        /// IDが1のObjectが存在しない場合、データベースから削除されている可能性があるので、
        /// 新規で作成し、取得する。
        /// </summary>
        /// <returns></returns>
        Task<SettingsData> GetSettingsDataAsync();

        /// <summary>
        /// システム情報を作成していない場合はシステム情報を新規作成し、
        /// システム情報を作成している場合はシステム情報を更新する。
        /// </summary>
        /// <param name="systemInfoContainer"></param>
        /// <returns></returns>
        Task<SystemInfoData> UpdateSystemInfoDataAsync(SystemInfoContainer systemInfoContainer);

        /// <summary>
        /// データベースからシステム情報を取得する。
        /// システム情報を作成していない場合は新規作成し、Stateを返す。
        /// </summary>
        /// <returns></returns>
        Task<SystemInfoData> GetSystemInfoDataAsync();

        /// <summary>
        /// 端末情報を作成していない場合は端末情報を新規作成し、
        /// 端末情報を作成している場合は端末情報を更新する。
        /// </summary>
        /// <param name="deviceInformationContainer"></param>
        /// <returns></returns>
        Task<DeviceInformationData> UpdateDeviceInformationAsync(DeviceInformationContainer deviceInformationContainer);

        /// <summary>
        /// データベースから端末情報を取得する。
        /// プロパティを作成していない場合は新規作成し、取得する。
        /// </summary>
        /// <returns></returns>
        Task<DeviceInformationData> GetDeviceInformationAsync();

        // Database

        /// <summary>
        /// データベースの情報を取得する
        /// </summary>
        /// <returns></returns>
        Task<DatabaseInformationData> GetDatabaseInformationAsync();
    
        /// <summary>
        /// データベースのコンパクトを行なう。
        /// </summary>
        /// <returns></returns>
        Task<bool> DatabaseCompactionAsync();

        // AutoReSend

        /// <summary>
        /// 自動再送情報を更新する。
        /// </summary>
        /// <param name="autoReSendInfoData"></param>
        /// <returns></returns>
        Task<AutoReSendInfoData> UpdateAutoReSendInfoAsync(AutoReSendInfoData autoReSendInfoData);

        /// <summary>
        /// メールIDを指定して、自動再送情報を取得する
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        Task<AutoReSendInfoData> GetAutoReSendInfoAsync(long messageId);

        /// <summary>
        /// すべての自動再送情報を取得する。
        /// </summary>
        /// <returns></returns>
        Task<IList<AutoReSendInfoData>> GetAllAutoReSendInfoAsync();

        /// <summary>
        /// The synchronous counterpart of GetAllAutoReSendInfoAsync, for callers that cannot await.
        /// </summary>
        IList<AutoReSendInfoData> GetAllAutoReSendInfo();

        /// <summary>
        /// 自動再送情報を削除する。
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        Task<bool> DeleteAutoReSendInfoAsync(long messageId);

        // SyncOperation
        Task<bool> AddSyncOperationAsync(int accountId, string operation);

        /// <summary>
        /// Returns the pending sync operations stored for one account.
        /// </summary>
        Task<List<SyncOperationData>> GetSyncOperationAsync(int accountId);

        /// <summary>
        /// Takes the id of a single sync operation record, not an account id.
        /// </summary>
        Task<bool> DeleteSyncOperationAsync(long id);

        /// <summary>
        /// Each key is a sync operation id and each value is the new operation text for that
        /// record.
        /// </summary>
        Task<bool> UpdateSyncOperationAsync(Dictionary<long, string> dic);

        /// <summary>
        /// メールの本文を前半と後半に分けて更新する
        /// </summary>
        /// <param name="msgId"></param>
        /// <param name="body"></param>
        /// <param name="brokenTail"></param>
        /// <param name="filterConditionContainer"></param>
        /// <returns></returns>
        bool AppendMailBody(long msgId, byte[] body, bool brokenTail, FilterConditionContainer filterConditionContainer);

        /// <summary>
        /// 取得中の(server と同期の途中にいる)UIDを取得する
        /// </summary>
        /// <returns></returns>
        long GetFetchingUid();

        /// <summary>
        /// メール同期最後のUIDを取得する
        /// </summary>
        /// <returns></returns>
        long GetLatestUid();

        /// <summary>
        /// 取得した最新のUIDを登録する
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        bool SetLatestUid(long uid);

        /// <summary>
        /// Pairs with SetLatestUid; the bool reports whether the clear succeeded.
        /// </summary>
        bool ClearLatestUid();

        /// <summary>
        /// ローカルに保存されていない、UIDを取得する
        /// </summary>
        /// <returns></returns>
        long GetUnfetchedUid();

        /// <summary>
        /// 取得中のメールのUIDを登録する
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        bool RegisterFetchingUid(long uid);

        /// <summary>
        /// あらかじめまだ取得してないメールのUIDを登録する
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        bool RegisterUnfetchedUid(int accountId, long uid, string userId);

        /// <summary>
        /// Uid登録用DBから指定したUidが存在するかを取得する
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="uid"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        bool GetIsExistingUid(int accountId, long uid, string userId);

        /// <summary>
        /// mail_body に保存されているセグメントを取得する
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        byte[] GetMailBodyLocation(long msgId);

        /// <summary>
        /// 次回起動時にRestmainが本番機になっているようにフラグを立てる
        /// </summary>
        /// <param name="hasRest"></param>
        void SetRestMainOnRealServer(bool hasRest);

        /// <summary>
        /// Signalによって移動されたメールのUIDを取得する。
        /// </summary>
        /// <returns></returns>
        long? GetSignalUid();

        /// <summary>
        /// Signal実行時にアプリが終了されなければ呼出しを行う
        /// （Signalによって移動されたメールのうちまだ取得してないメールのUIDを設定する）
        /// </summary>
        /// <returns></returns>
        void SetSignalUid(long signalUid);

        /// <summary>
        /// Uid登録用DBに保存されているUidが「既に削除されていた」というフラグを立てる
        /// </summary>
        void SetUidHasBeenRemoved(int accountId, long uid, string userId);

        /// <summary>
        /// リストアした際に、保存されているメールのUIDをリセットする
        /// </summary>
        /// <returns></returns>
        Task ResetMImapUserInfoAsync();

        /// <summary>
        /// 数秒おきにローカルの更新を送るのに際して
        /// 送信または受信されたメールのサイズの合計を求める。
        /// </summary>
        /// <param name="folderIds">レコード取得条件</param>
        /// <returns></returns>
        double CalculateVMessageSize(IList<long> folderIds);

        /// <summary>
        /// 数秒おきの同期が発生したときに、メール本文データを外部ストレージへ書き出す。
        /// </summary>
        Task PutOutBodyDataAsync(long timeount);
    }

    /* フィルター用データ */


    interface ISearchResultFilter
    {
        /// <summary>
        /// Tests one stored message against the search result.
        /// </summary>
        bool Contains(MessageObject obj);
    }

    /// <summary>
    /// A search condition node whose child operate conditions and field conditions make up a
    /// condition tree.
    /// </summary>
    interface IRealmSearchOperateCondition
    {
        /// <summary>
        /// These nested operate conditions allow grouping such as (A and B) or C.
        /// </summary>
        IList<IRealmSearchOperateCondition> OperateConditionList { get; }
        /// <summary>
        /// These field conditions are the leaves of the tree; each one tests a single
        /// RealmFieldType.
        /// </summary>
        IList<IRealmSearchFieldCondition> FieldConditionList { get; }

        /// <summary>
        /// Runs the condition against the given realm and yields the matching messages.
        /// </summary>
        IEnumerable<MessageObject> Execute(RealmWrapper realm);

        /// <summary>
        /// 各フィルターに関連を持っているかを返す
        /// </summary>
        /// <param name="reasons"></param>
        /// <returns></returns>
        bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons);
    }

    /// <summary>
    /// A single leaf test on one message field.
    /// </summary>
    interface IRealmSearchFieldCondition
    {
        /// <summary>
        /// Yields the messages in the given realm that satisfy this one field test.
        /// </summary>
        IEnumerable<MessageObject> Execute(RealmWrapper realm);

        /// <summary>
        /// 各フィルターに関連を持っているかを返す
        /// </summary>
        /// <param name="reasons"></param>
        /// <returns></returns>
        bool IsRelatedFilter(HashSet<FilterUpdateReason> reasons);
    }

    /// <summary>
    /// Decides how the children of an operate condition are combined.
    /// </summary>
    public enum RealmOperateType
    {
        And,
        Or,
    }

    /// <summary>
    /// The address header that a condition matches against.
    /// </summary>
    enum RealmAddressType
    {
        FROM,
        TO,
        CC,
        BCC,
        REPLY_TO,
    }

    /// <summary>
    /// The field a search or filter condition tests. The members are numbered by position, so
    /// inserting one shifts the values of every member after it.
    /// </summary>
    public enum RealmFieldType
    {
        IsFlaged,
        IsUnread,
        HasAttach,
        Keyword,
        IsContactsRegistered,
        FromAddress,
        Subject,
        Contact,
        MessageKind,
        LikelyToBeRead,
        Domain,
        MailAddress,
    }

    public enum RealmAttachmentType
    {
        /// <summary>
        /// NORMAL is pinned to 0 and INLINE follows as 1.
        /// </summary>
        NORMAL = 0,
        INLINE,
    }
}
