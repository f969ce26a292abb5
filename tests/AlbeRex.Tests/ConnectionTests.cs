using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DorveTra.Common;
using DorveTra.UserControls;
using DorveTra.ViewModel;
using DorveTra.ViewModel.Monitors;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Laying out, verifying, numbering and saving the fixture's wall, below the Connection tab and its dialogs. The main window's
    /// refreshes, the dispatcher and the error boxes these reach are WPF and throw under Mono; the tests check
    /// what the program's code has done before them.
    /// </summary>
    [Collection("Program statics")]
    public class ConnectionTests
    {
        private static int?[] Ids()
        {
            return LFDSettingsModel.Current.MonitorCollection.Select(m => m.MonitorID).ToArray();
        }

        [Fact]
        public void WallLargerThan15x15IsRefused()
        {
            ConnectionModel connection = new ConnectionModel();
            connection.MatrixRows = 16;
            connection.MatrixColumns = 16;
            Assert.Equal(1, connection.MatrixRows);
            Assert.Equal(1, connection.MatrixColumns);
        }

        /// <summary>
        /// A new first-monitor corner numbers the 2 x 3 wall again from that corner in Z order, and the refresh
        /// the Rows and Columns spinners run resets the monitors for a new verify and keeps that numbering. The models
        /// a larger wall adds cannot be made under Mono (their constructors build WPF values), so the wall here
        /// already holds its six.
        /// </summary>
        [Fact]
        public void WallIsNumberedFromTheFirstMonitorCorner()
        {
            ProgramWall.Build(6);
            ConnectionModel connection = LFDSettingsModel.Current.ConnectionObj;
            connection.MatrixRows = 2;
            connection.MatrixColumns = 3;
            Record.Exception(() => connection.FirstMonitorPosition = MonitorStartPosition.BottomRight);
            Assert.Equal(new int?[] { 6, 5, 4, 3, 2, 1 }, Ids());
            Assert.Equal(Ids(), ProgramWall.Sims(m => ProgramWall.Get<int?>(m, "Id")));

            connection.RefreshMonitorInfoCollection(false);
            Assert.Equal(new int?[] { 6, 5, 4, 3, 2, 1 }, Ids());
            Assert.All(LFDSettingsModel.Current.MonitorCollection, m => Assert.Equal(Status.NotConnected, m.MonitorStatus));
        }

        [Fact]
        public void DuplicateMonitorIdIsRefused()
        {
            ACMMonitorInfoModel[] wall = ProgramWall.Build(2);
            Assert.True(ProgramWall.StopsAtMessageBox(() => wall[0].MonitorID = 2));
            Assert.Equal(new int?[] { 1, 2 }, Ids());
            Assert.Equal(Ids(), ProgramWall.Sims(m => ProgramWall.Get<int?>(m, "Id")));
        }

        /// <summary>Verify Selected checks only the selected monitors' ports.</summary>
        [Fact]
        public void EmptyRs232PortIsRefusedAtVerify()
        {
            ProgramWall.Build(2, 0)[1].Port = string.Empty;
            ConnectionModel connection = LFDSettingsModel.Current.ConnectionObj;
            Assert.True(ProgramWall.StopsAtMessageBox(() => connection.VerifyCommand.Execute(null)));
            Assert.True((bool)ProgramWall.Call(connection, "CanVerify", true));
        }

        /// <summary>
        /// The wall reports each monitor VerifyAll verified through the connection's update callback; the factory
        /// keeps an ACM monitor's model, now connected, and the callback copies the monitor's settings. Another class
        /// is made, and the selection and status set after, on the dispatcher, which throws under Mono (the verify
        /// worker itself stops earlier, at SetVirtualScreenRects' WinForms screens).
        /// </summary>
        [Fact]
        public void VerifiedAcmMonitorIsReportedConnectedAndKeptAsAcmByTheFactory()
        {
            ACMMonitorInfoModel monitor = ProgramWall.Build(1)[0];
            LFDSettingsModel.Current.ConnectionObj.CreateVideoWall(1, 1);
            monitor.MonitorStatus = Status.NotConnected;
            Assert.Equal(string.Empty, MonitorFactory.FindSeriesNameC4Data(0));

            Record.Exception(() => ProgramWall.Wf.VerifyAll());
            Assert.Same(monitor, LFDSettingsModel.Current.MonitorCollection[0]);
            Assert.Equal(Status.Connected, monitor.MonitorStatus);
            Assert.Equal(10, monitor.Volume);
            Assert.Equal("ACMTYPE", MonitorFactory.FindSeriesNameC4Data(0));
        }

        /// <summary>
        /// The ID dialog below its clicks: a left click takes the lowest ID not yet given out, a right click the
        /// highest. The clicks find the dialog through the visual tree, and the reorder on Next follows the main
        /// window's tab switch, so neither runs under Mono.
        /// </summary>
        [Fact]
        public void IdClicksGiveOutTheLowestOrHighestFreeId()
        {
            ACMMonitorInfoModel[] wall = ProgramWall.Build(3);
            ConnectionCompletedDialog dialog = ProgramWall.New<ConnectionCompletedDialog>();
            dialog.UpdatedMonitorIDStack = new Stack<MonitorInfoModel>();
            foreach (var click in new[] { new { Monitor = wall[2], Left = true }, new { Monitor = wall[0], Left = false } })
            {
                click.Monitor.VirtualMonitorID = dialog.GetNextAvailableID(click.Left);
                dialog.UpdatedMonitorIDStack.Push(click.Monitor);
            }
            Assert.Equal(new int?[] { 3, null, 1 }, wall.Select(m => m.VirtualMonitorID));
            Assert.Equal(2, dialog.GetNextAvailableID(false));
        }

        /// <summary>
        /// Save writes the settings model, and Open reads the wall size from the file before it creates the wall.
        /// Open's UIHelpers.Deserialize cannot run under Mono: XmlSerializer makes the model through its constructor,
        /// which needs the main window.
        /// </summary>
        [Fact]
        public void SavedWallIsOpenedWithItsSize()
        {
            ProgramWall.Build(2);
            string file = Path.GetTempFileName();
            try
            {
                Assert.True(UIHelpers.SerializeToXml(LFDSettingsModel.Current, file));
                int rows = 0, columns = 0;
                Assert.True(UIHelpers.GetVideoWallRowsAndColsCount(file, ref rows, ref columns));
                Assert.Equal(new[] { 1, 2 }, new[] { rows, columns });
                Assert.Equal(new[] { "1 RS232 COM1", "2 RS232 COM1" }, XDocument.Load(file).Descendants("MonitorInfoModel")
                    .Select(m => m.Element("MonitorID").Value + " " + m.Element("Cable").Value + " " + m.Element("Port").Value));

                File.WriteAllText(file, "<LFDSettingsModel><ConnectionObj><MatrixRows>2</MatrixRows></ConnectionObj></LFDSettingsModel>");
                Assert.False(UIHelpers.GetVideoWallRowsAndColsCount(file, ref rows, ref columns));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
