namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// A profile icon defined by the server for one address, and the local file it was saved to.
    /// </summary>
    public class DefinedProfileIconData
    {
        public string Address { get; set; }

        public string LocalFileName { get; set; }

        public string ServerUrl { get; set; }

        public long LastModified { get; set; }
    }
}
