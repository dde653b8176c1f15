/*
 * Converts itself into the MessageUpdateContainer data model.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore {
	public interface IMessageUpdateContainer {
		MessageUpdateContainer ToMessageUpdateContainer();
	}
}
