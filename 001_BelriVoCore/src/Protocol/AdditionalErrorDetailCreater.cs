/*
 * Maps protocol error codes to an extra message to show with an error, and tags each message as a
 * reason or a result. The constructor fills a private dictionary once and reads each text from
 * AppCoreResources at that moment. GetAdditionalErrorDetailFromCode only reads that dictionary
 * afterwards. Codes that are not in the table, such as ProtocolErrorCodes.OK, have no detail and
 * yield null.
 */
using BelriVo.Core.Resources;
using System.Collections.Generic;

namespace BelriVo.Core.Protocol
{
    public class AdditionalErrorDetailCreater
    {
        /// <summary>
        /// Keyed by code. Each key is added exactly once, because Dictionary.Add throws
        /// ArgumentException on a duplicate key, so adding a code twice would make the constructor
        /// fail.
        /// </summary>
        private readonly Dictionary<ProtocolErrorCodes, AdditionalErrorDetail> _additionalErrorDetailPattern = new Dictionary<ProtocolErrorCodes, AdditionalErrorDetail>();

        /// <summary>
        /// Each new creator builds its own table; nothing is cached or shared across instances.
        /// </summary>
        public AdditionalErrorDetailCreater()
        {
            // Most entries are WithReason. The WithResult ones are the PPP range, storage,
            // database, backup size, permission and mail count codes. Text is shared where the
            // meanings match: RECEIVE_ATTACH_SIZE_OVER and SEND_ATTACH_SIZE_OVER share one string,
            // and the five restricted codes all share ProtocolErrorReasonRestricted.
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.RECEIVE_NO_MAIL_IN_SERVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResaonNoMailInServer, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.ON_TELEPHONY, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonOnTelephony, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.RECEIVE_DATA_FOLDER_FULL, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonDataFolderFull, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.RECEIVE_ATTACH_SIZE_OVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonAttachSizeOver, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.RECEIVE_SIZE_OVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonSizeOver, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.SEND_ATTACH_SIZE_OVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonAttachSizeOver, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.RECEIVE_RESTRICTED, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonRestricted, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.RECEIVE_RESTRICTED_MODE, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonRestricted, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.SEND_RESTRICTED, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonRestricted, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.SEND_RESTRICTED_MODE, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonRestricted, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.JUNK_REPORT_RESTRICTED, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonRestricted, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.SEND_NO_FW_SOURCE_IN_SERVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonNoFwSourceInServer, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.PPP_OUTOFRANGE, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResultPPP, AdditionalErrorDetailType.WithResult));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.SHORTAGE_AVAILABLE_STORAGE, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResultShortageStorage, AdditionalErrorDetailType.WithResult));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.SHORTAGE_AVAILABLE_CAPACITY_OF_DATABASE, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResultShortageDatabase, AdditionalErrorDetailType.WithResult));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.BACKUP_FILESIZE_LIMITEDOVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResultBackupFileSizeLimitedOver, AdditionalErrorDetailType.WithResult));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.PERMISSION_ERROR, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResultPermission, AdditionalErrorDetailType.WithResult));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.MIMAP_DIFFERENT_USER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorReasonDifferentUser, AdditionalErrorDetailType.WithReason));
            _additionalErrorDetailPattern.Add(ProtocolErrorCodes.MAIL_COUNT_LIMITEDOVER, new AdditionalErrorDetail(AppCoreResources.ProtocolErrorResultMailCountLimitedOver, AdditionalErrorDetailType.WithResult));
        }

        /// <summary>
        /// Returns the stored instance, not a copy, so every caller asking this creator for the
        /// same code gets the same object, whose setters are private. Unmapped codes return null,
        /// so callers must check the result before reading ErrorDetailMessage.
        /// </summary>
        public AdditionalErrorDetail GetAdditionalErrorDetailFromCode(ProtocolErrorCodes code)
        {
            if (_additionalErrorDetailPattern.TryGetValue(code, out var value))
                return value;
            return null;
        }
    }
}
