using System;
using System.Configuration;
using System.IO;
using System.Threading;
using DorveTra.Common;
using DorveTra.ViewModel;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The update check, About and licence activation below their windows. The update stand-in reads its manifest beside the program (the
    /// test output folder); the licence code makes its key folder under %APPDATA%, pointed here at a temporary
    /// folder. Both are removed afterwards, and the config file that About writes is put back. The stand-in
    /// takes the backslashes of its manifest setting ("Update\manifest.xml") as folder separators.
    /// </summary>
    [Collection("Program statics")]
    public class UpdateAndLicenceTests : IDisposable
    {
        private readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string manifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            (ConfigurationManager.AppSettings["UpdateManifest"] ?? @"Update\manifest.xml").Replace('\\', Path.DirectorySeparatorChar));
        private readonly IDisposable config = ProgramWall.KeepConfig();
        private readonly string appData = Environment.GetEnvironmentVariable("APPDATA");
        /// <summary>The running version without dots, as StartUp and About pass it.</summary>
        private readonly string running = typeof(UIHelpers).Assembly.GetName().Version.ToString().Replace(".", "");
        private string Newer { get { return (long.Parse(running) + 10).ToString(); } }

        public UpdateAndLicenceTests()
        {
            Directory.CreateDirectory(temp);
            Environment.SetEnvironmentVariable("APPDATA", temp + Path.DirectorySeparatorChar);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("APPDATA", appData);
            config.Dispose();
            File.Delete(manifest);
            string folder = Path.GetDirectoryName(manifest);
            if (Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0) Directory.Delete(folder);
            Directory.Delete(temp, true);
        }

        private void WriteManifest()
        {
            string installer = new Uri(Path.Combine(temp, "Setup.exe")).AbsoluteUri;
            string text = string.Format("<ApplicationUpdate version=\"{0}\" url=\"{1}\" size=\"52428800\" />", Newer, installer);
            Directory.CreateDirectory(Path.GetDirectoryName(manifest));
            File.WriteAllText(manifest, text);
        }

        /// <summary>
        /// About runs the update check against the manifest and shows the newer version, and saves
        /// the start-up check choice.
        /// </summary>
        [Fact]
        public void AboutShowsTheUpdateAndSavesTheStartUpCheckChoice()
        {
            WriteManifest();
            AboutViewModel about = new AboutViewModel(null);
            for (int i = 0; i < 100 && !about.IsUpdateAvailable; i++) Thread.Sleep(50);
            Assert.True(about.IsUpdateAvailable);
            Assert.Equal(UIHelpers.FormatVersion(Newer), about.CurrentVersion);

            about.IsCheckForUpdate = !about.IsCheckForUpdate;
            about.CloseCommand.Execute(null);
            Assert.Equal(about.IsCheckForUpdate ? "1" : "0", ProgramWall.Config().ReadFromConfig(StringConstants.CHECK_FOR_UPDATE_ELEMENT));
        }

        /// <summary>
        /// An empty field stops the activation at the "fill in all of the fields" message (a window, which
        /// throws under Mono) before the worker starts; filled in, the worker starts and makes the key folder.
        /// </summary>
        [Fact]
        public void EmptyActivationFieldIsRefused()
        {
            FreeLicenseModel licence = new FreeLicenseModel
            {
                AgreedTerms = true, Division = "Division", Address = "Address", PhoneNumber = "123", EmailAddress = "a@b.c"
            };
            Record.Exception(() => licence.OnFreeLicenseActivateButton.Execute(null));
            Thread.Sleep(200);
            Assert.Empty(Directory.GetDirectories(temp));

            licence.CompanyName = "Company";
            Record.Exception(() => licence.OnFreeLicenseActivateButton.Execute(null));
            for (int i = 0; i < 100 && Directory.GetDirectories(temp).Length == 0; i++) Thread.Sleep(50);
            Assert.NotEmpty(Directory.GetDirectories(temp));
        }
    }
}
