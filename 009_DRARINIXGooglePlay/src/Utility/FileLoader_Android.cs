using System.IO;
using Android.App;
using BelriVo.Core.Common.Files;

namespace DRARINIX.GooglePlay.Utility
{
    /// <summary>
    /// Reads the agreement pages and the license texts from the application's assets.
    /// </summary>
    public class FileLoader_Android : IFileLoader
    {
        public string LoadEulaHtml() => Load("eula.html");

        public string LoadAnalyticsHtml() => Load("analytics.html");

        public string LoadAdIDHtml() => Load("adid.html");

        public string LoadOpenSourceLicenseText(OssLicenseType type = OssLicenseType.Common) =>
            Load(type == OssLicenseType.Common ? "license.txt" : "license_vendor.txt");

        private static string Load(string fileName)
        {
            using (var reader = new StreamReader(Application.Context.Assets.Open(fileName)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
