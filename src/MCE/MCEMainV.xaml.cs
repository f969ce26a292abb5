/*
 * Runs a window that reads and writes the R, G and B gain and backlight of the monitors in
 * LFDSettingsModel.Current.MonitorCollection. Requests come from the grid's buttons and from a
 * mobile client connected through the socket server. Reading and writing run on BackgroundWorkers:
 * DoWork talks to the devices, and ProgressChanged updates the grid and status on the UI thread,
 * with progress 0 marking the start and 100 carrying the finished result. Replies to the client
 * are framed as two header bytes, a four-byte length and a payload. Status text is set through the
 * DataContext of sbtStatus and txtbAlrm, whose change handlers log it and drive the spinner.
 */
using DorveTra.GUIHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using DorveTra.Common;
using System.Drawing.Imaging;
using DorveTra.UserControls;

namespace DorveTra.MCE
{
    /// <summary>
    /// MceMainV.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MceMainV : Window
    {
        /// <summary>
        /// Socket endpoint for the mobile client; its events are wired in the constructor and
        /// started or stopped by btnListen_Click and btnClose_Click.
        /// </summary>
        Device.SocketServer Server = new Device.SocketServer();
        /// <summary>
        /// Settings loaded from Config.xml at start-up and written back on closing; only Port is
        /// updated by this window, while AutoSaveGain and AutoSaveImage are only read.
        /// </summary>
        DataModel.Config Config = new DataModel.Config();
        /// <summary>
        /// Workers for the grid's own Read and Write buttons; Window_Closing refuses to quit while
        /// either is busy.
        /// </summary>
        BackgroundWorker bgwRead = new BackgroundWorker();
        BackgroundWorker bgwWrite = new BackgroundWorker();

        /// <summary>
        /// Workers for the three client requests; each answers the client with Server.Send when it
        /// is done.
        /// </summary>
        BackgroundWorker bgwSvrReqReadGain = new BackgroundWorker();
        BackgroundWorker bgwSvrReqReadPos = new BackgroundWorker();
        BackgroundWorker bgwSvrReqWriteGain = new BackgroundWorker();
        /// <summary>
        /// Re-shows the ID popup on every tick while an ID display request is active;
        /// Sever_ReqShowID starts it and Sever_ReqClearID stops it.
        /// </summary>
        System.Timers.Timer ShowIdTimer;


        public MceMainV()
        {
            InitializeComponent();
            // Lists this host's IP addresses for the listen address; with no address, listening
            // cannot be started.
            cmbAddressList.ItemsSource = Dns.Resolve(Dns.GetHostName()).AddressList;
            if (cmbAddressList.Items.Count == 0) btnListen.IsEnabled = false;

            // SaveFile.Read fills Config by ref from the working directory, so the file is looked
            // up relative to where the program was started, not where it is installed.
            SaveFile.Read(Environment.CurrentDirectory, @"Config.xml", ref Config);
            txtPort.Text = Config.Port.ToString();

            // Each server event is raised outside the window's own handlers, so every handler
            // marshals to the UI thread with Dispatcher.Invoke before touching controls or
            // starting a worker.
            Server.Accepted += new Device.SocketServer.ClientIpHandler(Server_Accepted);
            Server.Disconnected += new Device.SocketServer.ClientIpHandler(Server_Disconnected);
            Server.ReqGain += new Device.SocketServer.ReqDataReadHandler(Server_ReqReadGain);
            Server.ReqPos += new Device.SocketServer.NoArgsHandler(Server_ReqPos);
            Server.ReceivedFile += new Device.SocketServer.SetFileHandler(Server_WriteGain);
            Server.ReqShowID += new Device.SocketServer.NoArgsHandler(Sever_ReqShowID);
            Server.ReqClearID += new Device.SocketServer.NoArgsHandler(Sever_ReqClearID);

            bgwRead.WorkerReportsProgress = true;
            bgwRead.DoWork += bgwReadGain_DoWork;
            bgwRead.ProgressChanged += bgwReadGain_ProgressChanged;

            bgwWrite.WorkerReportsProgress = true;
            bgwWrite.DoWork += bgwWriteGain_DoWork;
            bgwWrite.ProgressChanged += bgwWriteGain_ProgressChanged;

            bgwSvrReqReadGain.WorkerReportsProgress = true;
            bgwSvrReqReadGain.DoWork += bgwSvrReqReadGain_DoWork;
            bgwSvrReqReadGain.ProgressChanged += bgwSvrReqReadGain_ProgressChanged;

            bgwSvrReqReadPos.WorkerReportsProgress = true;
            bgwSvrReqReadPos.DoWork += bgwSvrReqReadPos_DoWork;
            bgwSvrReqReadPos.ProgressChanged += bgwSvrReqReadPos_ProgressChanged;

            bgwSvrReqWriteGain.WorkerReportsProgress = true;
            bgwSvrReqWriteGain.DoWork += bgwSvrReqWriteGain_DoWork;
            bgwSvrReqWriteGain.ProgressChanged += bgwSvrReqWriteGain_ProgressChanged;
            bgwSvrReqWriteGain.RunWorkerCompleted += bgwSvrReqWriteGain_RunWorkerCompleted;

            // Fires every 2000 ms once started; the default AutoReset keeps it repeating until
            // Stop.
            ShowIdTimer = new System.Timers.Timer(1000 * 2);
            ShowIdTimer.Elapsed += ShowIdTimer_Elapsed;

            // Starts with the white pattern and a full read. At this point dgMain has no
            // ItemsSource yet, so btnWhite_Click draws on every connected ACM monitor rather than
            // only the rows with Use ticked.
            btnWhite_Click(null, null);
            btnRead_Click(null, null);
        }

        /// <summary>
        /// Answers the client's position request with each monitor's ID and its column and row on
        /// the wall, taken from the monitor's index in MonitorCollection.
        /// </summary>
        private void bgwSvrReqReadPos_DoWork(object sender, DoWorkEventArgs e)
        {
            var monCollection = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection;
            var dataCount = monCollection.Count;
            var workVal = 1;

            var lstJson = new DataModel.Json.Android();
            lstJson.ITEM = new List<DataModel.Json.AndroidDetail>();
            // DisplayMonitor.Cols must be non-zero because the loop divides by it.
            lstJson.COLUMN = (int)DorveTra.ViewModel.LFDSettingsModel.Current.DisplayMonitor.Cols;
            lstJson.ROW = (int)DorveTra.ViewModel.LFDSettingsModel.Current.DisplayMonitor.Rows;

            for (int i = 0; i < dataCount; i++)
            {
                var monitorInfo = monCollection[i];

                var jsonDetail = new DataModel.Json.AndroidDetail();
                jsonDetail.ID = monitorInfo.MonID;
                // Positions are 1-based and filled row by row. With 3 columns, index 4 gives
                // column 4 % 3 + 1 = 2 and row 4 / 3 + 1 = 2.
                jsonDetail.COLUMN = (i % lstJson.COLUMN) + 1;
                jsonDetail.ROW = (i / lstJson.COLUMN) + 1;
                lstJson.ITEM.Add(jsonDetail);

                // Progress is reported before it is recomputed, so each report shows the work
                // finished before this monitor. With 4 monitors the reports are 1, 25, 50 and 75,
                // followed by the final 100.
                bgwSvrReqReadPos.ReportProgress(workVal);
                workVal = (int)(((float)(i + 1) / (float)dataCount) * 100.0f);
            }

            // The ProgressChanged handler only moves the bar, so the list passed here is not read
            // on the UI side.
            bgwSvrReqReadPos.ReportProgress(100, lstJson);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(lstJson, Newtonsoft.Json.Formatting.None);

            //Buffer 제작            
            var pack = System.Text.Encoding.ASCII.GetBytes(json);
            // Frame layout: byte 0 is 0xAA, byte 1 is 0x03, bytes 2 to 5 hold the payload length
            // from BitConverter in the machine's byte order, and the JSON follows from byte 6. A
            // 120-byte payload gives a 126-byte buffer with 120 in bytes 2 to 5.
            var buffer = new byte[pack.Count() + 2 + 4];
            buffer[0] = 0xAA;
            buffer[1] = 0x03;
            var byteSize = BitConverter.GetBytes(pack.Count());
            System.Array.Copy(byteSize, 0, buffer, 2, 4);
            System.Array.Copy(pack, 0, buffer, 6, pack.Count());


            Server.Send(buffer);
        }

        private void bgwSvrReqReadPos_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pgbStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Fills the gain fields of the client's request with values read from the devices and
        /// sends the same object back. Request items whose ID matches no monitor stay untouched,
        /// and so do items of disconnected monitors, which get an error line instead.
        /// </summary>
        private void bgwSvrReqReadGain_DoWork(object sender, DoWorkEventArgs e)
        {
            var lstReq = e.Argument as DataModel.Json.Android;
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();

            var dataCount = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count;
            var workVal = 1;

            bgwSvrReqReadGain.ReportProgress(0);

            for (int i = 0; i < dataCount; i++)
            {
                var monitor = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[i];
                // SingleOrDefault throws if the request lists the same ID twice.
                var item = lstReq.ITEM.SingleOrDefault(x => x.ID == monitor.MonID);

                if (item == null)
                {
                    continue;
                }

                // Connection is checked live through the workflow by data index, not through the
                // cached MonitorStatus that the write paths use.
                if (!ipWorkflow.GetStatusMonitorConnected(monitor.VideoWallDataIndex))
                {
                    bgwSvrReqReadGain.ReportProgress(workVal, "[ERROR] ID : " + item.ID + " Disconnected");
                    continue;
                }
                else
                {
                    // GetLFDFineTuneData refreshes the monitor's FineTuneObj from the device, and
                    // the cast values below are copied from that cache.
                    monitor.FineTuneObj.GetLFDFineTuneData(monitor.VideoWallDataIndex);
                    bgwSvrReqReadGain.ReportProgress(
                    workVal, $"ID {monitor.MonID} : {monitor.FineTuneObj.RGain}, {monitor.FineTuneObj.GGain}, {monitor.FineTuneObj.BGain}, {monitor.FineTuneObj.Backlight} (R, G ,B ,Backlight) read");

                    item.RGain = (int)monitor.FineTuneObj.RGain;
                    item.GGain = (int)monitor.FineTuneObj.GGain;
                    item.BGain = (int)monitor.FineTuneObj.BGain;
                    item.BackLight = (int)monitor.FineTuneObj.Backlight;
                    // Updated only for connected monitors, so after a disconnected one the next
                    // report repeats the previous percentage.
                    workVal = (int)(((float)(i + 1) / (float)dataCount) * 100.0f);
                }
            }

            // The filled request is handed to the UI thread through the 100 report so the grid can
            // show the same values the client gets.
            bgwSvrReqReadGain.ReportProgress(100, lstReq);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(lstReq, Newtonsoft.Json.Formatting.None);

            //Buffer 제작
            var pack = System.Text.Encoding.ASCII.GetBytes(json);
            var buffer = new byte[pack.Count() + 2 + 4];
            buffer[0] = 0xAA;
            // Same framing as the position reply, with 0x02 as the second byte.
            buffer[1] = 0x02;
            var byteSize = BitConverter.GetBytes(pack.Count());
            System.Array.Copy(byteSize, 0, buffer, 2, 4);
            System.Array.Copy(pack, 0, buffer, 6, pack.Count());


            Server.Send(buffer);
        }

        /// <summary>
        /// On 100 the returned values are merged into the grid rows by ID. Rows that are missing or
        /// carry Id -1 are left alone, and RefSet is true only on the row whose Id equals the
        /// request's RefID.
        /// </summary>
        private void bgwSvrReqReadGain_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                sbtStatus.DataContext = "Read gain value in devices...";
                txtbAlrm.DataContext = "Reading";
            }
            else if (e.ProgressPercentage == 100)
            {
                var lstReq = e.UserState as DataModel.Json.Android;
                var lstData = dgMain.ItemsSource as List<DataModel.MainData>;

                foreach (var item in lstReq.ITEM)
                {
                    var data = lstData.SingleOrDefault(x => x.Id == item.ID);
                    if (data == null) continue;
                    if (data.Id == -1) { continue; }

                    data.RefSet = data.Id == lstReq.RefID;
                    data.R_Gain = item.RGain;
                    data.G_Gain = item.GGain;
                    data.B_Gain = item.BGain;
                    data.Backlight = item.BackLight;
                }

                // The rows are changed in place, so Refresh makes the grid read them again.
                dgMain.Items.Refresh();
                sbtStatus.DataContext = "Read gain complete";
                txtbAlrm.DataContext = "";
            }
            else
            {
                // The 0 report carries no message, but it is handled by the first branch, so this
                // check only guards intermediate reports.
                if (e.UserState != null)
                    sbtStatus.DataContext = (string)e.UserState;
            }

            pgbStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Writes the client's gains and backlight to each listed, connected monitor. Only channels
        /// that differ from the cached FineTuneObj values are written, and device results are
        /// copied back into both the request and the cache. e.Result stays true only if nothing was
        /// disconnected and no attempted write failed, and RunWorkerCompleted turns it into the
        /// reply byte.
        /// </summary>
        private void bgwSvrReqWriteGain_DoWork(object sender, DoWorkEventArgs e)
        {
            int workVal = 1;
            var json = e.Argument as DataModel.Json.Android;

            var monitorCnt = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count;
            var videoWall = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();

            // Starts as success; any disconnected monitor or failed write below sets it to false,
            // and later successes do not set it back.
            e.Result = true;
            bgwSvrReqWriteGain.ReportProgress(0);

            for (int i = 0; i < monitorCnt; i++)
            {
                var monitor = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[i];
                var json_item = json.ITEM.SingleOrDefault(x => x.ID == monitor.MonID);
                if (json_item == null) { continue; }

                // Uses the cached MonitorStatus rather than querying the device as the read paths
                // do.
                if (monitor.MonitorStatus == Common.Status.NotConnected)
                {
                    Thread.Sleep(50);
                    bgwSvrReqWriteGain.ReportProgress(workVal, "[ERROR] ID " + monitor.MonID + " : Device Disconnected");
                    e.Result = false;
                    continue;
                }

                // HandleFineTuneSliders takes no monitor index, so the monitor is selected on the
                // video wall before the writes and deselected after them.
                videoWall.SetMonitorSelected(monitor.VideoWallDataIndex, true);
                var isGenoa = monitor.SeriesName == "GENOA";

                // Each result starts at FineTuneErrValue and is changed only by a
                // HandleFineTuneSliders call that writes that channel.
                int rGainRet = NumericConstants.FineTuneErrValue, gGainRet = NumericConstants.FineTuneErrValue, bGainRet = NumericConstants.FineTuneErrValue;
                int backlightRet = NumericConstants.FineTuneErrValue;

                // Only changed channels are written, so a request equal to the cached values
                // causes no device call for that monitor.
                var isRGainDiff = monitor.FineTuneObj.RGain != json_item.RGain;
                var isGGainDiff = monitor.FineTuneObj.GGain != json_item.GGain;
                var isBGainDiff = monitor.FineTuneObj.BGain != json_item.BGain;
                var isBacklightDiff = monitor.FineTuneObj.Backlight != json_item.BackLight;

                // The R, G and B levels are logged only; nothing in this method writes them to a
                // device.
                bgwSvrReqWriteGain.ReportProgress(workVal
                    , $"ID {json_item.ID} : {json_item.RED:0.0}, {json_item.GREEN:0.0}, {json_item.BLUE:0.0} (R level, G level, B level)");

                bgwSvrReqWriteGain.ReportProgress(workVal
                    , $"ID {json_item.ID} : {json_item.RGain}, {json_item.GGain}, {json_item.BGain}, {json_item.BackLight} (R,G,B,BL) write.");

                // Each series calls HandleFineTuneSliders with different trailing arguments.
                // NOVATEK2014 also adds NonACMNovatek2014Offset to the value, so a requested gain
                // of 400 is sent as 400 plus that offset. Backlight uses the last argument form on
                // every series.
                if (monitor.IsFutureMarsModel)
                {
                    if (isRGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.R, json_item.RGain, ref rGainRet, false, false);
                    if (isGGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.G, json_item.GGain, ref gGainRet, false, false);
                    if (isBGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.B, json_item.BGain, ref bGainRet, false, false);
                }
                else if (monitor.SeriesName == "NOVATEK2014")
                {

                    if (isRGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.R, json_item.RGain + NumericConstants.NonACMNovatek2014Offset, ref rGainRet, false, false);
                    if (isGGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.G, json_item.GGain + NumericConstants.NonACMNovatek2014Offset, ref gGainRet, false, false);
                    if (isBGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.B, json_item.BGain + NumericConstants.NonACMNovatek2014Offset, ref bGainRet, false, false);
                }
                else
                {
                    if (isRGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.R, json_item.RGain, ref rGainRet, true, isGenoa);
                    if (isGGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.G, json_item.GGain, ref gGainRet, true, isGenoa);
                    if (isBGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.B, json_item.BGain, ref bGainRet, true, isGenoa);
                }
                if (isBacklightDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.Backlight, json_item.BackLight, ref backlightRet, true, isGenoa);

                videoWall.SetMonitorSelected(monitor.VideoWallDataIndex, false);

                // A negative result counts as failure only when that channel was written.
                // Otherwise a positive result replaces both the request item and the cache, so the
                // reply and the grid show what the device returned rather than what was asked for.
                if (isRGainDiff && rGainRet < 0)
                {
                    Thread.Sleep(50);
                    bgwSvrReqWriteGain.ReportProgress(workVal, "[ERROR] R Gain " + json_item.RGain + " Write failed");
                    e.Result = false;
                }
                else if (rGainRet > 0)
                {
                    json_item.RGain = rGainRet;
                    monitor.FineTuneObj.RGain = rGainRet;
                }

                if (isGGainDiff && gGainRet < 0)
                {
                    Thread.Sleep(50);
                    bgwSvrReqWriteGain.ReportProgress(workVal, "[ERROR] G Gain " + json_item.GGain + " Write failed");
                    e.Result = false;
                }
                else if (gGainRet > 0)
                {
                    json_item.GGain = gGainRet;
                    monitor.FineTuneObj.GGain = gGainRet;
                }


                if (isBGainDiff && bGainRet < 0)
                {
                    Thread.Sleep(50);
                    bgwSvrReqWriteGain.ReportProgress(workVal, "[ERROR] B Gain " + json_item.BGain + " Write failed");
                    e.Result = false;
                }
                else if (bGainRet > 0)
                {
                    json_item.BGain = bGainRet;
                    monitor.FineTuneObj.BGain = bGainRet;
                }


                if (isBacklightDiff && backlightRet < 0)
                {
                    Thread.Sleep(50);
                    bgwSvrReqWriteGain.ReportProgress(workVal, "[ERROR] Backlight " + json_item.BackLight + " Write error.");
                    e.Result = false;
                }
                else if (backlightRet > 0)
                {
                    json_item.BackLight = backlightRet;
                    monitor.FineTuneObj.Backlight = backlightRet;
                }


                workVal = (int)(((float)(i + 1) / (float)monitorCnt) * 100.0f);
            }

            // The request object, now holding the device results, goes to the UI thread on the 100
            // report.
            Thread.Sleep(50);

            bgwSvrReqWriteGain.ReportProgress(100, json);
        }

        /// <summary>
        /// On 100 the results are merged into the grid by ID in the same way as a read, and the
        /// grid may then be saved automatically.
        /// </summary>
        private void bgwSvrReqWriteGain_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                sbtStatus.DataContext = "Write gain value in devices...";
                txtbAlrm.DataContext = "Writing";
            }
            else if (e.ProgressPercentage == 100)
            {
                var lstJson = e.UserState as DataModel.Json.Android;
                var lstData = dgMain.ItemsSource as List<DataModel.MainData>;

                foreach (var item in lstJson.ITEM)
                {
                    var data = lstData.SingleOrDefault(x => x.Id == item.ID);
                    if (data == null) continue;
                    if (data.Id == -1) { continue; }

                    data.RefSet = item.ID == lstJson.RefID;
                    data.R_Gain = item.RGain;
                    data.G_Gain = item.GGain;
                    data.B_Gain = item.BGain;
                    data.Backlight = item.BackLight;
                }

                dgMain.Items.Refresh();

                // Runs an empty action at Render priority and waits for it, so pending layout and
                // rendering get processed and the refreshed grid is drawn first.
                this.Dispatcher.Invoke(() =>
                {

                }, System.Windows.Threading.DispatcherPriority.Render);

                //CUSTOMER REQUEST (자동 GAIN 저장할 경우)
                if (Config.AutoSaveGain)
                {
                    // Auto-saved gain files go to a Gain folder under the working directory, named
                    // by a twelve-digit year-to-second stamp. Two saves in the same second use the
                    // same name.
                    string gainPath = Path.Combine(Environment.CurrentDirectory, "Gain");
                    Directory.CreateDirectory(gainPath);
                    SaveFile.Write(gainPath, DateTime.Now.ToString("yyMMddHHmmss") + ".gain", lstData);
                }

                sbtStatus.DataContext = "Write gain complete";
                txtbAlrm.DataContext = " O K ";
            }
            else
            {
                // Every intermediate report from the server write worker carries a string, so this
                // cast always has a message.
                sbtStatus.DataContext = (string)e.UserState;
            }

            pgbStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Replies to the client with a seven-byte frame: 0xAA, 0x03, a length of 1 and one status
        /// byte, which is 0x01 on success and 0x00 on failure.
        /// </summary>
        private void bgwSvrReqWriteGain_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is tested first because reading Result after DoWork threw would rethrow that
            // exception; the short-circuit keeps Result from being read in that case.
            if (e.Error == null && (bool)e.Result)
            {
                var buffer = new byte[7];
                buffer[0] = 0xAA;
                buffer[1] = 0x03;
                var byteSize = BitConverter.GetBytes(1);
                System.Array.Copy(byteSize, 0, buffer, 2, 4);
                buffer[6] = 0x01;

                Server.Send(buffer);
            }
            else
            {
                var buffer = new byte[7];
                buffer[0] = 0xAA;
                buffer[1] = 0x03;
                var byteSize = BitConverter.GetBytes(1);
                System.Array.Copy(byteSize, 0, buffer, 2, 4);
                buffer[6] = 0x00;

                Server.Send(buffer);
            }
        }

        /// <summary>
        /// Shows the new client's address in the alarm text and the status log.
        /// </summary>
        private void Server_Accepted(string clientIp)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                txtbAlrm.DataContext = "Connected";
                Thread.Sleep(50);
                sbtStatus.DataContext = "[MOBILE] " + clientIp + " is connected";
            }));
        }

        private void Server_Disconnected(string clientIp)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // A disabled Listen button means the server is still listening, so the window goes
                // back to waiting for a client; otherwise the server has been closed.
                if (!btnListen.IsEnabled)
                {
                    txtbAlrm.DataContext = "Waiting";
                    Thread.Sleep(50);
                }
                else
                    txtbAlrm.DataContext = "Disconnected";
                sbtStatus.DataContext = "[MOBILE] " + clientIp + " is disconnected";
            }));
        }

        /// <summary>
        /// Starts the server read worker with the client's request. If that worker is still busy
        /// from an earlier request, RunWorkerAsync throws.
        /// </summary>
        private void Server_ReqReadGain(DataModel.Json.Android data)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                sbtStatus.DataContext = "[MOBILE] Received command device gain value request";
                bgwSvrReqReadGain.RunWorkerAsync(data);
            }));
        }

        /// <summary>
        /// Starts the position worker; as with the other requests, a second request while it is
        /// busy makes RunWorkerAsync throw.
        /// </summary>
        private void Server_ReqPos()
        {
            this.Dispatcher.Invoke(() =>
            {
                sbtStatus.DataContext = $"[MOBILE] Received command device position value request";
                bgwSvrReqReadPos.RunWorkerAsync();
            });
        }

        /// <summary>
        /// Clears the patterns on the UI thread first, then shows the ID popup on a separate thread
        /// and starts the timer that shows it again every two seconds.
        /// </summary>
        private void Sever_ReqShowID()
        {
            this.Dispatcher.Invoke(() =>
            {
                sbtStatus.DataContext = $"[MOBILE] Received command show ID request";
                // Dispatcher.Invoke waits until the patterns are cleared, so the popup thread
                // starts only after that.
                btnClear_Click(null, null);
            });

            new Thread(() =>
            {
                var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
                ipWorkflow.ShowIDPopup(true, true);
                ShowIdTimer.Start();
            }).Start();
        }

        /// <summary>
        /// Mirror of Sever_ReqShowID: the white pattern is drawn on the UI thread, then the popup
        /// is turned off and the repeating timer is stopped.
        /// </summary>
        private void Sever_ReqClearID()
        {
            this.Dispatcher.Invoke(() =>
            {
                sbtStatus.DataContext = $"[MOBILE] Received command clear ID request";
                btnWhite_Click(null, null);
            });

            new Thread(() =>
            {
                var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
                ipWorkflow.ShowIDPopup(true, false);
                ShowIdTimer.Stop();
            }).Start();
        }

        /// <summary>
        /// Runs on a timer thread and uses no window state, so it can be static.
        /// </summary>
        private static void ShowIdTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
            ipWorkflow.ShowIDPopup(true, true);
        }

        /// <summary>
        /// Handles a write request that arrives with an image: the image is shown, saved as PNG
        /// under Images when AutoSaveImage is set, and then the gains are written by the server
        /// write worker.
        /// </summary>
        private void Server_WriteGain(DataModel.Json.Android data, byte[] bin)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                sbtStatus.DataContext = "[MOBILE] Received command write gain";

                // BitmapImage decodes the bytes at EndInit, so bytes that are not a valid image
                // throw here, inside the Invoke, before any gain is written.
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = new MemoryStream(bin);
                bmp.EndInit();

                imgMain.Source = bmp;
                if (Config.AutoSaveImage)
                {
                    string fileName = DateTime.Now.ToString("yyMMddHHmmss") + ".png";
                    string destPath = Path.Combine(Path.Combine(Environment.CurrentDirectory, "Images"), fileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(destPath));
                    // The image is decoded again with System.Drawing from a separate copy of the
                    // bytes to save it as PNG, whatever format the client sent.
                    var bitmap = new System.Drawing.Bitmap(new System.IO.MemoryStream(bin.Clone() as byte[]));
                    bitmap.Save(destPath, ImageFormat.Png);
                }

                // The write worker's reply goes out from RunWorkerCompleted when it finishes.
                bgwSvrReqWriteGain.RunWorkerAsync(data);
            }));
        }

        /// <summary>
        /// Reads every monitor into a fresh grid list, one row per monitor in MonitorCollection
        /// order. Disconnected monitors get a row built with zeros, so row positions still line up
        /// with monitor positions, which btnWhite_Click and btnClear_Click rely on.
        /// </summary>
        private void bgwReadGain_DoWork(object sender, DoWorkEventArgs e)
        {
            var dataCount = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count;
            var lstMainData = new List<DataModel.MainData>();
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
            var workVal = 1;

            // An empty list is bound as ItemsSource with 0. The filled list is handed over with
            // 100 once every monitor is read.
            bgwRead.ReportProgress(0, new List<DataModel.MainData>());
            // This report carries no message, so the status DataContext becomes null, which
            // sbtStatus_DataContextChanged ignores; it only moves the bar and refreshes the grid.
            bgwRead.ReportProgress(workVal);
            for (int i = 0; i < dataCount; i++)
            {
                var monitorInfo = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[i];

                if (!ipWorkflow.GetStatusMonitorConnected(monitorInfo.VideoWallDataIndex))
                {
                    // The zero row keeps the monitor's ID, so the grid still shows it.
                    lstMainData.Add(new DataModel.MainData(monitorInfo.MonID, 0, 0, 0, 0));
                }
                else
                {
                    // Refreshes the cached FineTuneObj, which later writes compare against to find
                    // changed channels.
                    monitorInfo.FineTuneObj.GetLFDFineTuneData(monitorInfo.VideoWallDataIndex);
                    bgwRead.ReportProgress(
                        workVal, $"ID {monitorInfo.MonID} : {monitorInfo.FineTuneObj.RGain}, {monitorInfo.FineTuneObj.GGain}, {monitorInfo.FineTuneObj.BGain}, {monitorInfo.FineTuneObj.Backlight} (R, G ,B , Backlight) read");

                    var mainData = new DataModel.MainData(monitorInfo.MonID);
                    mainData.R_Gain = (int)monitorInfo.FineTuneObj.RGain;
                    mainData.G_Gain = (int)monitorInfo.FineTuneObj.GGain;
                    mainData.B_Gain = (int)monitorInfo.FineTuneObj.BGain;
                    mainData.Backlight = (int)monitorInfo.FineTuneObj.Backlight;

                    lstMainData.Add(mainData);
                }
                workVal = (int)(((float)(i + 1) / (float)dataCount) * 100.0f);
            }

            Thread.Sleep(50);
            // The filled list replaces the grid's ItemsSource on the UI thread.
            bgwRead.ReportProgress(100, lstMainData);

        }

        /// <summary>
        /// On 0 an empty list is bound so the grid is cleared during the read, and on 100 the full
        /// list is bound. In between, reports update the status and refresh the grid.
        /// </summary>
        private void bgwReadGain_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                var lstData = e.UserState as List<DataModel.MainData>;
                dgMain.ItemsSource = lstData;
                sbtStatus.DataContext = "Read gain value in devices...";
                txtbAlrm.DataContext = "Reading";
            }
            else if (e.ProgressPercentage == 100)
            {
                dgMain.ItemsSource = e.UserState as List<DataModel.MainData>;
                dgMain.Items.Refresh();
                sbtStatus.DataContext = "Read gain complete";
                txtbAlrm.DataContext = "Ready";
            }
            else
            {
                sbtStatus.DataContext = (string)e.UserState;
                dgMain.Items.Refresh();
            }

            pgbStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Writes the grid's values to the devices for rows with Use ticked. It follows the same
        /// series rules as the server write but does not report a result to anyone. Device results
        /// update only the cached FineTuneObj values, not the grid.
        /// </summary>
        private void bgwWriteGain_DoWork(object sender, DoWorkEventArgs e)
        {
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
            var lstData = e.Argument as List<DataModel.MainData>;
            var monitorCnt = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count;
            var workVal = 1;

            bgwWrite.ReportProgress(0);

            for (int i = 0; i < monitorCnt; i++)
            {
                var monitor = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[i];
                // A monitor whose MonID is missing from the list is skipped, and a repeated ID
                // makes SingleOrDefault throw.
                var data = lstData.SingleOrDefault(x => x.Id == monitor.MonID);

                // Rows with Id -1 and rows with Use cleared are never written.
                if (data == null || data.Id == -1 || !data.Use)
                {
                    continue;
                }

                if (monitor.MonitorStatus == Common.Status.NotConnected)
                {
                    bgwWrite.ReportProgress(workVal, "[ERROR] ID " + data.Id + " : Device Disconnected");
                    continue;
                }


                var videoWall = VideoWallUtilityCLIWrapper.CVideoWallUtility.GetInstance();
                videoWall.SetMonitorSelected(monitor.VideoWallDataIndex, true);
                var isGenoa = monitor.SeriesName == "GENOA";

                int rGainRet = NumericConstants.FineTuneErrValue, gGainRet = NumericConstants.FineTuneErrValue, bGainRet = NumericConstants.FineTuneErrValue;
                int backlightRet = NumericConstants.FineTuneErrValue;


                // Compares against the cache filled by the last read or write, so a channel
                // changed on the device by other means since then may not be written if the grid
                // still matches the cache.
                var isRGainDiff = monitor.FineTuneObj.RGain != data.R_Gain;
                var isGGainDiff = monitor.FineTuneObj.GGain != data.G_Gain;
                var isBGainDiff = monitor.FineTuneObj.BGain != data.B_Gain;
                var isBacklightDiff = monitor.FineTuneObj.Backlight != data.Backlight;

                bgwWrite.ReportProgress(
                    workVal, $"ID {monitor.MonID} : {data.R_Gain}, {data.G_Gain}, {data.B_Gain}, {data.Backlight} (R,G,B,Backlight) write");

                // Same per-series rules as the server write: NOVATEK2014 adds
                // NonACMNovatek2014Offset, and backlight always uses the last argument form.
                if (monitor.IsFutureMarsModel)
                {
                    if (isRGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.R, data.R_Gain, ref rGainRet, false, false);
                    if (isGGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.G, data.G_Gain, ref gGainRet, false, false);
                    if (isBGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.B, data.B_Gain, ref bGainRet, false, false);
                }
                else if (monitor.SeriesName == "NOVATEK2014")
                {                    
                    if (isRGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.R, data.R_Gain + NumericConstants.NonACMNovatek2014Offset, ref rGainRet, false, false);
                    if (isGGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.G, data.G_Gain + NumericConstants.NonACMNovatek2014Offset, ref gGainRet, false, false);
                    if (isBGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.B, data.B_Gain + NumericConstants.NonACMNovatek2014Offset, ref bGainRet, false, false);
                }
                else
                {
                    if (isRGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.R, data.R_Gain, ref rGainRet, true, isGenoa);
                    if (isGGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.G, data.G_Gain, ref gGainRet, true, isGenoa);
                    if (isBGainDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.B, data.B_Gain, ref bGainRet, true, isGenoa);
                }
                if (isBacklightDiff) ipWorkflow.HandleFineTuneSliders(false, (int)ColorTypeEnum.Backlight, data.Backlight, ref backlightRet, true, isGenoa);


                videoWall.SetMonitorSelected(monitor.VideoWallDataIndex, false);

                // On failure only an error line is reported; a positive result replaces the cached
                // value.
                if (isRGainDiff && rGainRet < 0)
                {
                    Thread.Sleep(50);
                    bgwWrite.ReportProgress(workVal, "[ERROR] R Gain " + data.R_Gain + " Write error.");
                }
                else if (rGainRet > 0)
                    monitor.FineTuneObj.RGain = (uint)rGainRet;

                if (isGGainDiff && gGainRet < 0)
                {
                    Thread.Sleep(50);
                    bgwWrite.ReportProgress(workVal, "[ERROR] G Gain " + data.G_Gain + " Write error.");
                }
                else if (gGainRet > 0)
                    monitor.FineTuneObj.GGain = (uint)gGainRet;

                if (isBGainDiff && bGainRet < 0)
                {
                    Thread.Sleep(50);
                    bgwWrite.ReportProgress(workVal, "[ERROR] B Gain " + data.B_Gain + " Write error.");
                }
                else if (bGainRet > 0)
                    monitor.FineTuneObj.BGain = (uint)bGainRet;

                if (isBacklightDiff && backlightRet < 0)
                {
                    Thread.Sleep(50);
                    bgwWrite.ReportProgress(workVal, "[ERROR] Backlight " + data.Backlight + " Write error.");
                }
                else if (backlightRet > 0)
                    monitor.FineTuneObj.Backlight = (uint)backlightRet;

                workVal = (int)(((float)(i + 1) / (float)monitorCnt) * 100.0f);
            }

            Thread.Sleep(50);
            // The final report carries no message; the 100 branch of the handler does not read
            // one.
            bgwWrite.ReportProgress(100);
        }

        /// <summary>
        /// Mirrors the messages and percentages to the console as well as to the status bar.
        /// </summary>
        private void bgwWriteGain_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                sbtStatus.DataContext = "Write gain value in devices...";
                txtbAlrm.DataContext = "Writing";
            }
            else if (e.ProgressPercentage == 100)
            {
                sbtStatus.DataContext = "Write gain complete";
                txtbAlrm.DataContext = "Ready";
            }
            else
            {
                Console.WriteLine((string)e.UserState);
                sbtStatus.DataContext = (string)e.UserState;
            }
            Console.WriteLine(e.ProgressPercentage);
            pgbStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Ignores a second click while a read runs, and reports that in the status instead.
        /// </summary>
        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            if (bgwRead.IsBusy)
                sbtStatus.DataContext = "A read operation is in progress.";
            else
                bgwRead.RunWorkerAsync();
        }

        /// <summary>
        /// Hands the grid's current list to the write worker, which reads it on the worker thread.
        /// </summary>
        private void btnWrite_Click(object sender, RoutedEventArgs e)
        {
            var lstData = dgMain.ItemsSource as List<DataModel.MainData>;
            if (bgwWrite.IsBusy)
                sbtStatus.DataContext = "The write operation is in progress.";
            else
                bgwWrite.RunWorkerAsync(lstData);
        }

        /// <summary>
        /// Saves the grid's current list, including unread zero rows, to the chosen .gain file.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.AddExtension = true;
            dlg.DefaultExt = "gain";
            dlg.Filter = "Gain Files(*.gain)|*.gain";
            dlg.Title = "Save your gain";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dlg.FileName != "")
                {
                    sbtStatus.DataContext = "Save file : " + dlg.FileName;
                    var lstData = dgMain.ItemsSource as List<DataModel.MainData>;
                    SaveFile.Write(dlg.FileName, lstData);
                }
            }
        }

        /// <summary>
        /// Replaces the grid with the rows from the chosen file, which are not written to the
        /// devices until Write is pressed. The rows keep the file's order, and btnWhite_Click and
        /// btnClear_Click match rows to monitors by that order.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Filter = "Image Files(*.gain)|*.gain";
            dlg.Title = "Select your gain";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sbtStatus.DataContext = "Load file : " + dlg.FileName;
                List<DataModel.MainData> lstData = new List<DataModel.MainData>();
                SaveFile.Read(dlg.FileName, ref lstData);
                // The list is passed by ref, so a null here means SaveFile.Read set it to null;
                // the current grid is kept in that case.
                if (lstData != null)
                {
                    dgMain.ItemsSource = lstData;
                }
            }
        }

        /// <summary>
        /// Draws the white pattern on every connected ACM monitor whose grid row has Use ticked. It
        /// runs on the UI thread, pausing 50 ms after each monitor and flushing rendering so
        /// progress stays visible.
        /// </summary>
        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
            var mainData = dgMain.ItemsSource as List<DataModel.MainData>;

            sbtStatus.DataContext = "Devices change White pertten";
            pgbStatus.Value = 0;
            // Flushes rendering so the status and the reset bar show before the loop starts.
            this.Dispatcher.Invoke(() =>
            {

            }, System.Windows.Threading.DispatcherPriority.Render);

            var monitorCnt = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count;

            //UH46F5 모델은 gain을 조정해야 White로 표시되므로 gray 177/255로 표시해준다.
            bool isUH46 = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Any(x => x.ModelCode == "UH46F5" || x.ModelName == "UH46F5");
            // The check covers the whole collection, so a single matching monitor switches every
            // drawn monitor to gray 177.
            if (isUH46) sbtStatus.DataContext = "The 'UH46F5 Model'is detected and the pattern is changed to Gray 177 / 255.";

            for (int i = 0; i < monitorCnt; i++)
            {
                // Grid rows are indexed by monitor position, so the grid must be in
                // MonitorCollection order. When no grid is bound yet, or a monitor has no row,
                // it is drawn.
                if (mainData != null && i < mainData.Count && !mainData[i].Use)
                {
                    continue;
                }

                var curMonitor = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[i];
                // Non-ACM monitors and monitors cached as not connected are skipped, and the bar
                // is not advanced for them.
                if (curMonitor.MonitorType == MonitorTypeEnum.ACM && curMonitor.MonitorStatus != Status.NotConnected)
                {
                    if (isUH46)
                    {
                        ipWorkflow.DrawInternalPattern(curMonitor.VideoWallDataIndex, (int)ColorTypeEnum.GrayAutoSet, false, 177);
                        sbtStatus.DataContext = "Data Index " + curMonitor.VideoWallDataIndex + " Gray 177 pattern";
                    }
                    else
                    {
                        ipWorkflow.DrawInternalPattern(curMonitor.VideoWallDataIndex, (int)ColorTypeEnum.White, false, 0);
                        sbtStatus.DataContext = "Data Index " + curMonitor.VideoWallDataIndex + " White pattern";
                    }
                    // The bar follows monitor position, so with 4 monitors the third one drawn
                    // sets it to 75.
                    pgbStatus.Value = ((float)(i + 1) / (float)monitorCnt) * 100.0f;

                    Thread.Sleep(50);
                    this.Dispatcher.Invoke(() =>
                    {

                    }, System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Turns the test pattern off on connected ACM screens whose row has Use ticked. It indexes
        /// the grid by monitor position; a monitor without a row is cleared as well.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            var ipWorkflow = ACMWorkflowCLIWrapper.WorkflowCLIWrapper.GetInstance();
            var mainData = dgMain.ItemsSource as List<DataModel.MainData>;

            sbtStatus.DataContext = "Devices pertten clear";
            pgbStatus.Value = 0;
            this.Dispatcher.Invoke(() =>
            {

            }, System.Windows.Threading.DispatcherPriority.Render);

            // Same row-to-monitor matching and skip rules as btnWhite_Click, without the pause
            // between monitors.
            var monitorCnt = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection.Count;
            for (int i = 0; i < monitorCnt; i++)
            {
                if (mainData != null && i < mainData.Count && !mainData[i].Use)
                {
                    continue;
                }

                var curMonitor = DorveTra.ViewModel.LFDSettingsModel.Current.MonitorCollection[i];
                if (curMonitor.MonitorType == MonitorTypeEnum.ACM && curMonitor.MonitorStatus != Status.NotConnected)
                {
                    // None with true as the third argument clears the pattern.
                    ipWorkflow.DrawInternalPattern(curMonitor.VideoWallDataIndex, (int)ColorTypeEnum.None, true, 0);
                    pgbStatus.Value = ((float)(i + 1) / (float)monitorCnt) * 100.0f;

                    this.Dispatcher.Invoke(() =>
                    {

                    }, System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Starts listening on the selected address and the port typed in the box. Any exception,
        /// whether from parsing the port or from Server.Start, shows the same format message and
        /// leaves the buttons unchanged.
        /// </summary>
        private void btnListen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string address = Convert.ToString(cmbAddressList.SelectedItem);
                int port = Convert.ToInt32(txtPort.Text);
                Server.Start(address, port);
            }
            catch (Exception)
            {
                MessageBox.Show("The format is incorrect.", "Listen", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The button states also tell Server_Disconnected whether the server is still
            // listening.
            btnListen.IsEnabled = false;
            btnClose.IsEnabled = true;

            txtbAlrm.DataContext = "Waiting";
            sbtStatus.DataContext = "Waiting for mobile...";
        }

        /// <summary>
        /// Closing the socket re-enables Listen, so a later disconnect is shown as Disconnected
        /// instead of Waiting.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Server.CloseSocket();

            btnListen.IsEnabled = true;
            btnClose.IsEnabled = false;
            sbtStatus.DataContext = "Close Server";
        }

        /// <summary>
        /// Copies the alarm text into the TextBlock and picks the spinner from it: gray for
        /// Waiting, green for Reading, blue for Writing, and hidden for any other text, including
        /// the empty string set after a server read.
        /// </summary>
        private void txtbAlrm_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            if (e.NewValue == null) return;
            if (e.OldValue != e.NewValue)
            {
                txtbAlrm.Text = (string)e.NewValue;
                if (e.NewValue.ToString() == "Waiting")
                {
                    ucSpinnerGear.ColorChange(Colors.DimGray);
                    ucSpinnerGear.Visibility = System.Windows.Visibility.Visible;
                }
                else if (e.NewValue.ToString() == "Reading")
                {
                    ucSpinnerGear.ColorChange(Colors.LimeGreen);
                    ucSpinnerGear.Visibility = System.Windows.Visibility.Visible;
                }
                else if (e.NewValue.ToString() == "Writing")
                {
                    ucSpinnerGear.ColorChange(Color.FromArgb(255, 9, 63, 242));
                    ucSpinnerGear.Visibility = System.Windows.Visibility.Visible;
                }
                else
                    ucSpinnerGear.Visibility = System.Windows.Visibility.Hidden;

                // Flushes rendering so the spinner change shows even while the UI thread stays
                // busy, as in btnWhite_Click.
                this.Dispatcher.Invoke(() =>
                {

                }, System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Flushes rendering on every value change so the bar redraws during loops that run on the
        /// UI thread.
        /// </summary>
        private void pgbStatus_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.Dispatcher.Invoke(() =>
            {

            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Every status message goes through here: it is stamped with the time, shown in the status
        /// bar, added to the log box and written to Logger. A null value, such as a progress report
        /// without a message, is ignored.
        /// </summary>
        private void sbtStatus_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                string msg = DateTime.Now.ToString("HH:mm:ss : ") + (string)e.NewValue;
                sbtStatus.Content = msg;

                var newMsg = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(msg));
                // Coloring goes by text, so a message containing both ERROR and MOBILE is shown in
                // red.
                if (msg.Contains("ERROR"))
                    newMsg.Foreground = System.Windows.Media.Brushes.Red;
                else if (msg.Contains("MOBILE"))
                    newMsg.Foreground = System.Windows.Media.Brushes.Blue;
                else
                    newMsg.Foreground = System.Windows.Media.Brushes.Black;

                rtxtLog.Document.Blocks.Add(newMsg);
                Logger.Write("Main", "Message", Logger.Level.Info, (string)e.NewValue);
                rtxtLog.ScrollToEnd();

                this.Dispatcher.Invoke(() =>
                {

                }, System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Closing is refused while a grid read or write is running. The server request workers are
        /// not checked.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (bgwRead.IsBusy || bgwWrite.IsBusy)
            {
                DorveTra.UserControls.OKMessageBox msg = new DorveTra.UserControls.OKMessageBox("You can not quit the program because it is in progress.", "MCE Program", (x) => { });
                msg.Show();
                e.Cancel = true;
            }

            try
            {
                // Patterns are cleared and the socket closed before the port is saved. If the port
                // text does not parse, Convert throws and Config.xml is not written; the exception
                // is swallowed.
                btnClear_Click(null, null);
                Server.CloseSocket();

                Config.Port = Convert.ToInt32(txtPort.Text);
                SaveFile.Write(Environment.CurrentDirectory, @"Config.xml", Config);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the grid with random test gains; Random.Next excludes the upper bound, so each
        /// value is from 300 to 511. Backlight is left as it was, and nothing is written until
        /// Write is pressed.
        /// </summary>
        private void btnRandom_Click(object sender, RoutedEventArgs e)
        {
            var mainData = dgMain.ItemsSource as List<DataModel.MainData>;
            if (mainData == null) return;

            var rand = new Random();

            foreach (var item in mainData)
            {
                item.R_Gain = rand.Next(300, 512);
                item.G_Gain = rand.Next(300, 512);
                item.B_Gain = rand.Next(300, 512);
            }

            dgMain.Items.Refresh();
        }
    }
}
