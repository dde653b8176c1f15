/*
 * Wraps a DatabaseInformationData value and exposes its path and size read-only through
 * IDatabaseInformation.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore {
    public class LocalDatabaseInformation : IDatabaseInformation {
        private readonly DatabaseInformationData _data;

        public string Path {
            get {
                return _data.Path;
            }
        }
        public ulong Size {
            get {
                return _data.Size;
            }
        }

        public LocalDatabaseInformation(DatabaseInformationData data) {
            _data = data;
        }

        /// <summary>
        /// Returns the data held since construction; this class never modifies it.
        /// </summary>
        public DatabaseInformationData ToDatabaseInformationData() {
            return _data;
        }
    }
}
