/*
 * Defines one error message handler per protocol operation, each derived from
 * DefaultProtocolErrorMessageHandler and differing only in the base text it stores. The base
 * constructor runs first and sets the generic unexpected-error text. Each derived constructor then
 * overwrites baseErrorMessage with its own resource string. Message selection, the NONE and
 * RECEIVE_GENERAL cases and code formatting all come unchanged from the base class.
 */
namespace BelriVo.Core.Protocol
{
    public class ReceiveChoiceErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public ReceiveChoiceErrorMessageHandler()
        {
            // Overwrites the generic text set by the base constructor, so any code other than NONE
            // and RECEIVE_GENERAL now starts from this resource text.
            baseErrorMessage = Resources.AppCoreResources.ProtocolReceiveChoiceError;
        }
    }

    public class ReceiveAttachmentErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public ReceiveAttachmentErrorMessageHandler()
        {
            // As with the other handlers here, a code with additional detail puts its reason
            // before this text or its result after it.
            baseErrorMessage = Resources.AppCoreResources.ProtocolReceiveAttachmentError;
        }
    }

    public class ReceiveAllDataErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public ReceiveAllDataErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolReceiveAllDataError;
        }
    }

    public class SendCheckConnectionErrorHandeler : DefaultProtocolErrorMessageHandler
    {
        public SendCheckConnectionErrorHandeler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolCheckSendConnectionError;
        }
    }

    public class SendErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public SendErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolSendError;
        }
    }

    public class SearchMessagesErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public SearchMessagesErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolSearchMessagesError;
        }
    }

    public class DeleteAllMessagesErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public DeleteAllMessagesErrorMessageHandler()
        {
            // Example: for a code with no additional detail, GetErrorMessage returns this resource
            // text as is, and GetErrorMessageWithCode appends the code's number to it.
            baseErrorMessage = Resources.AppCoreResources.ProtocolDeleteAllMessagesError;
        }
    }

    public class ReceiveAllMessagesErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public ReceiveAllMessagesErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolReceiveAllMessagesError;
        }
    }

    public class SyncOperationErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public SyncOperationErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolSyncOperationError;
        }
    }

    public class ReportJunkMessageErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public ReportJunkMessageErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolReportJunkMessageError;
        }
    }

    public class SyncFoldersErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public SyncFoldersErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolSyncFoldersError;
        }
    }

    public class FetchBodyStructureErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public FetchBodyStructureErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolFetchBodyStructureError;
        }
    }

    public class FetchAllPartsErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public FetchAllPartsErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolFetchAllPartsError;
        }
    }

    /// <summary>
    /// None of the handlers in this file adds an override. Its behaviour can be changed by
    /// overriding the virtual GetErrorMessage or GetErrorMessageWithCode.
    /// </summary>
    public class ClientToServerErrorMessageHandler : DefaultProtocolErrorMessageHandler
    {
        public ClientToServerErrorMessageHandler()
        {
            baseErrorMessage = Resources.AppCoreResources.ProtocolClientToServerError;
        }
    }
}
