/*
 * Fluent folder-update builder obtained from GetFolderUpdateContainerBuilder; setters chain, and
 * the container from Build goes to UpdateFolderAsync.
 */
using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.Data
{
	public interface ILocalDataServiceFolderUpdaterContainerBuilder
	{
		ILocalDataServiceFolderUpdaterContainerBuilder FieldConditionList(IList<FieldConditionData> condition);

		ILocalDataServiceFolderUpdaterContainerBuilder UidValidity(long uidValidity);

		FolderUpdateContainer Build();

	}
}
