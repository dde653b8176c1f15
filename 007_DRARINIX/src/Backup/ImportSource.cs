/*
 * Describes where an import comes from: the source app's package and class names, file paths or
 * content URIs, the data format, and work folders for copied data.
 */
using System;
using System.Collections.Generic;

namespace DRARINIX.Backup
{
    public class ImportSource : Source
    {
        public string PackageName { get; set; }

        public string ClassName { get; set; }

        public IList<string> Path { get; set; }

        public ImportFormat Format { get; set; }

        /// <summary>
        /// True exactly when Datas is non-null, i.e. URI-based input; cleanup then treats each path
        /// as a folder.
        /// </summary>
        public override bool IsTargetSdk29If { get { return Datas != null; } }

        public IList<Uri> Datas { get; set; }

        public Dictionary<Uri, Plugin.NetStandardStorage.Abstractions.Interfaces.IFolder> WorkPaths { get; set; }
        
        public string WorkPathRoot { get; set; }

        public double ElapsedTime { get; set; }
        public bool IsInAppBackup { get; set; }
    }
}
