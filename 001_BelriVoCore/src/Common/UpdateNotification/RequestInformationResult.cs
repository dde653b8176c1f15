/*
 * Pairs fetched update information with the delay before the next fetch. RequestInformationsResult
 * holds a RequestInformationResult (address and profile icon lists) plus an optional
 * IUpdateInformation. NextFetchTime adds that delay to the current time read from the injected
 * TimeSource.
 */
using System.Collections.Generic;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.UpdateNotification.Utility;

namespace BelriVo.Core.Common.UpdateNotification
{
    public class RequestInformationsResult
    {
        private readonly TimeSource _timeSource;

        public RequestInformationResult RequestInformationResult { get; }

        public IUpdateInformation IUpdateInformation { get; }

        /// <summary>
        /// Uses the interval from the update information when present; when IUpdateInformation is
        /// null, it falls back to the constant 90000000 milliseconds.
        /// </summary>
        public long NextFetchDelay => IUpdateInformation?.GetTimeInMilliseconds() ??
            90000000L;
        
        public RequestInformationsResult(
            RequestInformationResult requestInformationResult,
            IUpdateInformation updateInformation,
            TimeSource timeSource
            )
        {
            RequestInformationResult = requestInformationResult;
            this.IUpdateInformation = updateInformation;
            this._timeSource = timeSource;
        }

        public long NextFetchTime()
        {
            // Example: a current time of 1000 ms and a delay of 5000 ms give 6000. The clock comes
            // from the injected TimeSource, so tests can fix the current time.
            return _timeSource.GetCurrentTimeMilliseconds() + NextFetchDelay;
        }
    }

    public class RequestInformationResult
    {
        private readonly List<string> _infoAddresses = new List<string>();

        /// <summary>
        /// Each read returns a new copy, so callers who change the returned list never change the
        /// stored addresses.
        /// </summary>
        public List<string> InfoAddresses => new List<string>(_infoAddresses);

        private readonly List<IDefinedProfileIcon> _profileIcons = new List<IDefinedProfileIcon>();

        public List<IDefinedProfileIcon> ProfileIcons => new List<IDefinedProfileIcon>(_profileIcons);

        public RequestInformationResult(
            IEnumerable<string> infoAddreses,
            IEnumerable<IDefinedProfileIcon> profileIcons)
        {
            // Copies the given sequences at construction. Later changes to the caller's
            // collections do not reach this object.
            _infoAddresses.AddRange(infoAddreses);
            _profileIcons.AddRange(profileIcons);
        }
    }
}
