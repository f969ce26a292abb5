using System.IO;
using ACMWorkflowCLIWrapper;
using DorveTra.Common;
using DorveTra.ViewModel;
using VideoWallUtilityCLIWrapper;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Jobs 1, 2 and 5 below LFDSettingsModel.Current, which does not construct under Mono (its monitors'
    /// picture settings read Application.Current.MainWindow), so only the parts that do not reach it are here.
    /// </summary>
    [Collection("Program statics")]
    public class ConnectionTests
    {
        [Fact]
        public void WallLargerThan15x15IsRefused()
        {
            ConnectionModel connection = new ConnectionModel();
            connection.MatrixRows = 16;
            connection.MatrixColumns = 16;
            Assert.Equal(1, connection.MatrixRows);
            Assert.Equal(1, connection.MatrixColumns);
        }

        /// <summary>Job 2: what DetermineModel asks the wall before the monitor class is chosen on the dispatcher.</summary>
        [Fact]
        public void VerifiedAcmMonitorIsSeenAsAcmByTheFactory()
        {
            CVideoWallUtility wall = CVideoWallUtility.GetInstance();
            wall.CreateVideoWall(1, 1);
            wall.SetUpdateCallback(null, null);
            wall.UpdateMonitorID(0, 1);
            wall.UpdateConnectionType(0, ConnectionType.RS232);
            wall.UpdateMonitorPort(0, "COM1");
            Assert.Equal(string.Empty, MonitorFactory.FindSeriesNameC4Data(0));

            WorkflowCLIWrapper.GetInstance().SetCancelPressed(false);
            WorkflowCLIWrapper.GetInstance().VerifyAll();
            Assert.Equal("ACMTYPE", MonitorFactory.FindSeriesNameC4Data(0));
            wall.CreateVideoWall(1, 1);
        }

        /// <summary>Job 5, Open: the wall size is read from the saved file before the wall is created.</summary>
        [Fact]
        public void OpenReadsTheWallSizeFromTheSavedFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<LFDSettingsModel><ConnectionObj><MatrixRows>2</MatrixRows>" +
                    "<MatrixColumns>3</MatrixColumns></ConnectionObj></LFDSettingsModel>");
                int rows = 0, columns = 0;
                Assert.True(UIHelpers.GetVideoWallRowsAndColsCount(file, ref rows, ref columns));
                Assert.Equal(2, rows);
                Assert.Equal(3, columns);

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
