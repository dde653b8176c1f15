using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>
    /// The program's start as Android runs it, through the README's start example (host/) in its own process.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void NewUser_GetsTheProductsFirstStep_TheUsageDataPage()
        {
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            var host = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../host/bin", configuration, "net10.0/host.dll"));
            var data = Path.Combine(Path.GetTempPath(), "drarinix-start-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", $"\"{host}\"") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["DRARINIX_DATA"] = data;
            try
            {
                using var process = Process.Start(start);
                process.ErrorDataReceived += (_, _) => { };
                process.BeginErrorReadLine();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Contains("Page shown: BelriVo.Core.UI.Views.AnalyticsPage", output);
            }
            finally
            {
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }
    }
}
