/*
 * Wraps a local folder-updater builder in a fluent API: each setter passes its value to the
 * wrapped builder and returns this so calls can chain, and Build wraps the wrapped builder's
 * result in a LocalFolderUpdateContainer.
 */
using System.Collections.Generic;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore
{
    public class FolderUpdateContainerBuilder
    {
        /// <summary>
        /// Holds every pending value; this wrapper keeps no state of its own.
        /// </summary>
        private ILocalDataServiceFolderUpdaterContainerBuilder Builder { get; }

        public FolderUpdateContainerBuilder(ILocalDataServiceFolderUpdaterContainerBuilder builder)
        {
            Builder = builder;
        }

        public FolderUpdateContainerBuilder FieldConditions(IList<FieldConditionData> condition)
        {
            Builder.FieldConditionList(condition);
            return this;
        }

        public FolderUpdateContainerBuilder UidValidity(long uidValidity)
        {
            Builder.UidValidity(uidValidity);
            return this;
        }

        /// <summary>
        /// Can be called after any number of setters, including none; what unset fields hold is up
        /// to the wrapped builder.
        /// </summary>
        public IFolderUpdateContainer Build()
        {
            return new LocalFolderUpdateContainer(Builder.Build());
        }
    }
}
