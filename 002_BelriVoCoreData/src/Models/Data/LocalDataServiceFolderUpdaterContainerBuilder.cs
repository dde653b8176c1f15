using System;
using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// Collects one realm updater per call, in call order, for the folder given.
    /// </summary>
    internal class LocalDataServiceFolderUpdaterContainerBuilder : ILocalDataServiceFolderUpdaterContainerBuilder
    {
        private long _folderId { get; }
        private List<IFolderUpdater> _updaters { get; } = new List<IFolderUpdater>();

        internal LocalDataServiceFolderUpdaterContainerBuilder(long folderId)
        {
            _folderId = folderId;
        }

        public ILocalDataServiceFolderUpdaterContainerBuilder FieldConditionList(IList<FieldConditionData> condition)
        {
            _updaters.Add(new RealmFolderFieldConditionListUpdater(condition));
            return this;
        }

        public ILocalDataServiceFolderUpdaterContainerBuilder UidValidity(long uidValidity)
        {
            _updaters.Add(new RealmFolderUidValidityUpdater(uidValidity));
            return this;
        }

        public FolderUpdateContainer Build()
        {
            return new FolderUpdateContainer(_folderId, new List<IFolderUpdater>(_updaters));
        }
    }

    /// <summary>
    /// Replaces the folder's distribution conditions; the old ones are removed from the realm.
    /// Date records when the rules were set, which decides between folders whose rules match
    /// equally.
    /// </summary>
    internal class RealmFolderFieldConditionListUpdater : IFolderUpdater
    {
        private readonly List<FieldConditionData> _conditions;

        internal RealmFolderFieldConditionListUpdater(IList<FieldConditionData> conditions)
        {
            _conditions = new List<FieldConditionData>(conditions);
        }

        public void ApplyValue(RealmWrapper realm, FolderObject o)
        {
            foreach (var old in new List<FieldConditionObject>(o.FieldConditionList))
            {
                realm.Remove(old);
            }
            o.FieldConditionList.Clear();
            foreach (var condition in _conditions)
            {
                o.FieldConditionList.Add(new FieldConditionObject(condition));
            }
            o.Date = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        public void CleanUp(bool success)
        {
        }
    }

    internal class RealmFolderUidValidityUpdater : IFolderUpdater
    {
        private readonly long _uidValidity;

        internal RealmFolderUidValidityUpdater(long uidValidity)
        {
            _uidValidity = uidValidity;
        }

        public void ApplyValue(RealmWrapper realm, FolderObject o)
        {
            o.UidValidity = _uidValidity;
        }

        public void CleanUp(bool success)
        {
        }
    }
}
