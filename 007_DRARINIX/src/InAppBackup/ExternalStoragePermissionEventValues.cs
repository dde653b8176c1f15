namespace DRARINIX.InAppBackup
{
    public struct ExternalStoragePermissionEventValues
    {
        public ExternalStoragePermissionEventType Type { get; internal set; }

        /// <summary>
        /// The folder the user granted; null unless Type is Granted.
        /// </summary>
        public string Uri { get; internal set; }
    }
}
