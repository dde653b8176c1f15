namespace DRARINIX.Backup
{
    /// <summary>
    /// The double overload takes a size in bytes.
    /// </summary>
    public interface IVMessageSizeChecker
    {
        /// <summary>
        /// Can create a file into target directory?
        /// </summary>
        bool CanCreateFileIntoTargetDirectory(string filePath, string targetPath);

        bool CanCreateFileIntoTargetDirectory(double fileSize, string targetPath);
    }
}
