/*
 * Collects the fields of an export result through chained setters that each return the same
 * builder, then copies them into a new VMessageExportResult on Build. A later call to a setter
 * replaces the earlier value, and NotifyError relies on this to override its base wording. Fields
 * that are never set keep their defaults: null strings, zero numbers and the zero value of each
 * enum. Build can be called more than once, and each call makes a new result from the current
 * fields.
 */
using DRARINIX.Backup;

namespace DRARINIX.Backup
{
    internal class VMessageExportResultBuilder
    {
        private string _packageName { get; set; }
        private string _className { get; set; }
        private string _fileName { get; set; }
        private ExportResultValue _result { get; set; }
        private int _successCount { get; set; }
        private int _totalCount { get; set; }
        private ExportErrorCode _errorCode { get; set; }
        private DialogType _dialogType { get; set; }
        private string _wording { get; set; }
        /// <summary>
        /// Filled from the stored backup info's TargetLastUpdateDate in NotifyComplete.
        /// </summary>
        private long _lastModified { get; set; }
        /// <summary>
        /// Set from the notification's elapsed time only for success and cancel outcomes.
        /// </summary>
        private double _elapsedTime { get; set; }

        internal VMessageExportResultBuilder PackageName(string value)
        {
            _packageName = value;
            return this;
        }

        internal VMessageExportResultBuilder ClassName(string value)
        {
            _className = value;
            return this;
        }

        internal VMessageExportResultBuilder FileName(string value)
        {
            _fileName = value;
            return this;
        }

        internal VMessageExportResultBuilder Result(ExportResultValue value)
        {
            _result = value;
            return this;
        }

        internal VMessageExportResultBuilder SuccessCount(int value)
        {
            _successCount = value;
            return this;
        }
        internal VMessageExportResultBuilder TotalCount(int value)
        {
            _totalCount = value;
            return this;
        }

        internal VMessageExportResultBuilder ErrorCode(ExportErrorCode value)
        {
            _errorCode = value;
            return this;
        }

        internal VMessageExportResultBuilder DialogType(DialogType value)
        {
            _dialogType = value;
            return this;
        }

        /// <summary>
        /// The last call wins, which lets a specific failure wording replace a general one set
        /// earlier.
        /// </summary>
        internal VMessageExportResultBuilder Wording(string value)
        {
            _wording = value;
            return this;
        }

        internal VMessageExportResultBuilder LastModified(long value)
        {
            _lastModified = value;
            return this;
        }

        internal VMessageExportResultBuilder ElapsedTime(double value)
        {
            _elapsedTime = value;
            return this;
        }

        /// <summary>
        /// Each call copies the current field values into a separate result object.
        /// </summary>
        internal VMessageExportResult Build()
        {
            return new VMessageExportResult()
            {
                PackageName = _packageName,
                ClassName = _className,

                FileName = _fileName,

                Result = _result,
                SuccessCount = _successCount,
                TotalCount = _totalCount,

                ErrorCode = _errorCode,

                DialogType = _dialogType,
                Wording = _wording,

                LastModified = _lastModified,
                ElapsedTime = _elapsedTime,
            };
        }
    }
}
