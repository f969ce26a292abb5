using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using VideoWallUtilityCLIWrapper;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Update Monitor on an RS232 wall: UpdateMonitorViewModel (internal) as the dialog
    /// drives it once Browse has set the firmware path. The program finds the package's info.txt
    /// two backslash-separated folders above the file, the stand-in two folders up by the system's
    /// separator; on Windows that is one file, here the test writes both.
    /// </summary>
    [Collection("Program statics")]
    public class FirmwareTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private sealed class Inline : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                d(state);
            }
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>The dialog opened on a wall of two monitors (monitor 1 selected) and a package chosen.</summary>
        private object Open(string info, string firmware = null)
        {
            ProgramWall.Build(2, 0);
            if (firmware != null)
            {
                ProgramWall.Set(ProgramWall.Sim(0), "Firmware", firmware);
                ProgramWall.Set(ProgramWall.Sim(1), "Firmware", firmware);
            }
            string folder = Path.Combine(root, "fw");
            foreach (string file in new[] { Path.Combine(root, "info.txt"), Path.Combine(folder, "pkg\\info.txt"), Path.Combine(folder, "pkg\\bin\\fw.msd") })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, file.EndsWith(".msd") ? "firmware" : info);
            }

            object dialog = Activator.CreateInstance(Type.GetType("DorveTra.ViewModel.UpdateMonitorViewModel, AlbeRex", true), true);
            ProgramWall.Work(dialog, "FwUpdateLoadInitialData_DoWork", null, "FwUpdateLoadInitialData_RunWorkerCompleted");
            ProgramWall.Set(dialog, "firmwarePath", Path.Combine(folder, "pkg\\bin\\fw.msd"));
            ProgramWall.Call(dialog, "ReadFirmwareFileVersion");
            return dialog;
        }

        private static object[] Rows(object dialog, string property)
        {
            return ProgramWall.Get<IEnumerable>(dialog, "UpdateMonitorCollection").Cast<object>().Select(m => ProgramWall.Get<object>(m, property)).ToArray();
        }

        [Fact]
        public void NewerPackageOfTheModelIsAcceptedAndInstalledOnTheCheckedMonitor()
        {
            object dialog = Open("SIM 1011\n");
            Assert.Equal(new object[] { true, false }, Rows(dialog, "IsMonitorChecked"));
            Assert.Equal(new object[] { true, true }, Rows(dialog, "CanUpdateBePerformed"));
            Assert.True(ProgramWall.Get<bool>(dialog, "EnableUpdate"));

            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new Inline());
            try
            {
                ((System.Windows.Input.ICommand)ProgramWall.Get<object>(dialog, "OnUpdateButtonClick")).Execute(null);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            Assert.True(SpinWait.SpinUntil(() => ProgramWall.Get<bool?>(dialog, "IsUpdateInProgress") == false, 10000));
            Assert.Equal("File transfer complete. (1/1 Succeeded)", ProgramWall.Get<string>(dialog, "TransferStatus"));
            Assert.Equal(new[] { "SIM-1011", "SIM-1010" }, new[] { 0, 1 }.Select(CVideoWallUtility.GetInstance().GetFirmwareVersion));
        }

        [Fact]
        public void PackageOfAnotherModelIsRefused()
        {
            object dialog = Open("OTHER 1011\n");
            Assert.Equal(new object[] { null, null }, Rows(dialog, "CanUpdateBePerformed"));
            Assert.False(ProgramWall.Get<bool>(dialog, "EnableUpdate"));

            // An info.txt without a version number, chosen after a package that was accepted.
            dialog = Open("SIM 1011\n");
            File.WriteAllText(Path.Combine(root, "fw", "pkg\\info.txt"), "SIM1012\n");
            ProgramWall.Call(dialog, "ReadFirmwareFileVersion");
            ProgramWall.Call(dialog, "EnableDisableUpdateButton");
            Assert.Equal(new object[] { null, null }, Rows(dialog, "CanUpdateBePerformed"));
            Assert.False(ProgramWall.Get<bool>(dialog, "EnableUpdate"));

            // Monitors whose firmware version has no '-' are listed, and the package is refused.
            dialog = Open("SIM 1011\n", "SIM1010");
            Assert.Equal(new object[] { null, null }, Rows(dialog, "CanUpdateBePerformed"));
            Assert.False(ProgramWall.Get<bool>(dialog, "EnableUpdate"));
        }
    }
}
