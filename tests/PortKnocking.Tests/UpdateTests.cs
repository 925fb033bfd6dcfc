/*
 * Tests the update client against a local Python stub that the constructor starts, serving release
 * 1.2.0, with PRIBETRO_API_URL pointed at it. One test checks for an update, downloads it, checks
 * again, then points the URL at a closed port to make the check fail. The other expects
 * DownloadAndInstall to refuse altered file names and checks the query encoding of the URL
 * builder.
 */
using System;
using System.Diagnostics;
using System.IO;
using PribeTro;
using Xunit;

namespace PortKnocking.Tests
{
    /// <summary>
    /// Runs against stubs/update_server.py, serving release 1.2.0 of PortKnockingCmd.exe
    /// </summary>
    public class UpdateTests : IDisposable
    {
        private readonly Process server;

        public UpdateTests()
        {
            server = TestHelper.StartUpdateServer("1.2.0");
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so each test gets its own server and this
            // stops it.
            server.Kill();
        }

        [Fact]
        public void CheckUpdateThenDownloadAndInstall()
        {
            var update = new Update("portknockingtool");
            Assert.True(update.CheckUpdate("1.0.0", "", "setup", "en"));
            Assert.True(update.UpdateAvailable);
            Assert.Equal("1.2.0", update.Version);
            Assert.Equal("-version", update.FileArg);
            Assert.EndsWith("/files/PortKnockingCmd.exe", update.GetUrl(Update.UrlType.File));
            Assert.EndsWith("/privacy", update.GetUrl("privacy"));

            string downloaded = Path.Combine(Path.GetTempPath(), "PortKnockingCmd.exe");
            // Removes any leftover copy so the size check below compares the file this call
            // downloaded.
            File.Delete(downloaded);
            Assert.True(update.DownloadAndInstall());
            Assert.Equal(new FileInfo(typeof(PortKnockingCmd.PortKnocker).Assembly.Location).Length, new FileInfo(downloaded).Length);

            Assert.True(update.CheckUpdate("1.2.0"));
            Assert.False(update.UpdateAvailable);
            // FreePort closes its listener before returning, so nothing answers on that port and
            // CheckUpdate must return false.
            Environment.SetEnvironmentVariable("PRIBETRO_API_URL", "http://127.0.0.1:" + TestHelper.FreePort() + "/update.html");
            Assert.False(update.CheckUpdate("1.0.0"));
        }

        [Fact]
        public void DownloadAndInstallRefusesOtherFilesAndUrlBuilderEncodes()
        {
            var update = new Update("portknockingtool");
            Assert.True(update.CheckUpdate("1.0.0"));
            foreach (string name in new[] { "notes.txt", "../../PortKnockingCmd.exe" })
            {
                // Sets a non-exe name, then a path climbing out of the folder.
                typeof(Update).GetProperty("FileName").SetValue(update, name);
                Assert.False(update.DownloadAndInstall());
            }

            var builder = new Web.UrlBuilder("http://127.0.0.1/u");
            builder.AddParameter("app", "a b&c");
            builder.AddParameter("version", "", string.Empty);
            builder.AddParameter("n", 5, 0);
            // Space becomes + and & becomes %26; version with its empty value is left out while
            // n=5 stays.
            Assert.Equal("http://127.0.0.1/u?app=a+b%26c&n=5", builder.Url);
        }
    }
}
