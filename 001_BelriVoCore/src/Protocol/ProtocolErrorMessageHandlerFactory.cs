/*
 * Selects the error message handler for a session type. A static table is built once, when the
 * class is first used, and maps each listed SessionType to one handler instance, so every lookup
 * for that type shares the same object. Types not in the table get a fresh
 * DefaultProtocolErrorMessageHandler on each call. The handler subclasses below differ only in the
 * baseErrorMessage text they assign in their constructors.
 */
using BelriVo.Core.Resources;
using System.Collections.Generic;

namespace BelriVo.Core.Protocol
{
	public class ProtocolErrorMessageHandlerFactory
	{
		/// <summary>
		/// Adding a SessionType here replaces the default handler for that type. A key listed twice
		/// would make the collection initializer's Add throw, and the type's static initialization
		/// would fail.
		/// </summary>
		static Dictionary<SessionType, IProtocolErrorMessageHandler> _errorMessageHandlerDictionary =
			new Dictionary<SessionType, IProtocolErrorMessageHandler>
				{
					{ SessionType.RECEIVE_CHECK_CONNECTION, new RecieveCheckConnectionErrorHandeler() },
					{ SessionType.RECEIVE_NEW_MESSAGE, new ReceiveNewMessageErrorMessageHandler() },
					{ SessionType.RECEIVE_OLD_MESSAGE, new ReceiveOldMessageErrorMessageHandler() },
					{ SessionType.RECEIVE_BODY, new ReceiveBodyErrorMessageHandler() },
					{ SessionType.RECEIVE_CHOICE, new ReceiveChoiceErrorMessageHandler() },
					{ SessionType.RECEIVE_ATTACHMENT, new ReceiveAttachmentErrorMessageHandler() },
					{ SessionType.RECEIVE_ALL_DATA, new ReceiveAllDataErrorMessageHandler() },
					{ SessionType.SEND_CHECK_CONNECTION, new SendCheckConnectionErrorHandeler() },
					{ SessionType.SEND_MESSAGE, new SendErrorMessageHandler() },
					{ SessionType.SEARCH_MESSAGES, new SearchMessagesErrorMessageHandler() },
					{ SessionType.DELETE_ALL_MESSAGES, new DeleteAllMessagesErrorMessageHandler() },
					{ SessionType.RECEIVE_ALL_MESSAGES, new ReceiveAllMessagesErrorMessageHandler() },
					{ SessionType.SERVER_TO_CLIENT, new SyncOperationErrorMessageHandler() },
					{ SessionType.REPORT_JUNK_MESSAGE, new ReportJunkMessageErrorMessageHandler() },
					{ SessionType.SYNC_FOLDERS, new SyncFoldersErrorMessageHandler() },
					{ SessionType.FETCH_BODY_STRUCTURE,	new FetchBodyStructureErrorMessageHandler() },
					{ SessionType.FETCH_ALL_PARTS, new FetchAllPartsErrorMessageHandler() },
					{ SessionType.CLIENT_TO_SERVER, new ClientToServerErrorMessageHandler() },
				};

        public static IProtocolErrorMessageHandler GetErrorMessageHandler(SessionType type)
		{
			// The shared instance is returned directly, so any state set on it is seen by every
			// later caller for that session type.
			if (_errorMessageHandlerDictionary.TryGetValue(type, out var handler))
				return handler;
			
			return new DefaultProtocolErrorMessageHandler();
		}
	}

	public class RecieveCheckConnectionErrorHandeler : DefaultProtocolErrorMessageHandler
	{
		/// <summary>
		/// Only sets the inherited baseErrorMessage; all other behaviour comes from
		/// DefaultProtocolErrorMessageHandler.
		/// </summary>
		public RecieveCheckConnectionErrorHandeler()
		{
			baseErrorMessage = AppCoreResources.ProtocolCheckReceiveConnectionError;
		}
	}

	public class ReceiveNewMessageErrorMessageHandler : DefaultProtocolErrorMessageHandler
	{
		public ReceiveNewMessageErrorMessageHandler()
		{
			baseErrorMessage = AppCoreResources.ProtocolReceiveNewMessageError;
		}
	}

	public class ReceiveOldMessageErrorMessageHandler : DefaultProtocolErrorMessageHandler
	{
		public ReceiveOldMessageErrorMessageHandler()
		{
			baseErrorMessage = AppCoreResources.ProtocolReceiveOldMessageError;
		}
	}

	public class ReceiveBodyErrorMessageHandler : DefaultProtocolErrorMessageHandler
	{
		public ReceiveBodyErrorMessageHandler()
		{
			baseErrorMessage = AppCoreResources.ProtocolReceiveBodyError;
		}
	}
}
