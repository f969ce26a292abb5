/*
 * Runs a TCP server that accepts connections, reads framed commands from the peer and raises an
 * event for each command, and sends raw bytes back to the most recently accepted peer. Start
 * spawns a thread that loops on asynchronous accepts and pauses on the Done event until
 * AcceptCallback signals it. AcceptCallback stores the socket in client and starts the receive
 * chain. ReadCallback parses one frame per completion, reads any missing bytes synchronously,
 * raises the matching event, then re-arms itself with BeginReceive on the same StateObject. Send
 * and CloseSocket both act on the shared client field, and CloseSocket also aborts the listen
 * thread.
 */
using DorveTra;
using DorveTra.MCE;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using DorveTra.MCE.DataModel.Json;

namespace DorveTra.MCE.Device
{
    /// <summary>
    /// Events are raised on socket callback threads, not on the thread that called Start, so
    /// handlers that touch UI state need to marshal it themselves.
    /// </summary>
    public class SocketServer
    {
        #region Fields
        // 게인 데이터 수신 핸들러
        public delegate void ReqDataReadHandler(Android data);
        /// <summary>
        /// Raised for command 0x01, with the JSON payload of the frame deserialized into Android.
        /// </summary>
        public event ReqDataReadHandler ReqGain;

        /// <summary>
        /// //좌표 요청
        /// </summary>
        public delegate void NoArgsHandler();
        /// <summary>
        /// ReqPos is raised for command 0x03; for this command and the next two, only the first two
        /// bytes of the read are inspected.
        /// </summary>
        public event NoArgsHandler ReqPos;

        //화면 ID 표시
        public event NoArgsHandler ReqShowID;

        //화면 ID 삭제
        public event NoArgsHandler ReqClearID;

        //파일첩부
        public delegate void SetFileHandler(Android data, byte[] fileName);
        /// <summary>
        /// Raised for command 0x02 with the deserialized JSON header and the received file content,
        /// which arrives in the byte array parameter.
        /// </summary>
        public event SetFileHandler ReceivedFile;

        //연결 핸들러
        public delegate void ClientIpHandler(string clientIp);
        /// <summary>
        /// Accepted and Disconnected get the remote endpoint text, except after a failed accept,
        /// where Disconnected gets an empty string.
        /// </summary>
        public event ClientIpHandler Accepted;
        public event ClientIpHandler Disconnected;

        /// <summary>
        /// Thread that runs Listen; CloseSocket aborts it to stop accepting.
        /// </summary>
        Thread ListenManager;
        #endregion

        


        #region SocketServer Function
        /// <summary>
        /// Parses ip as a literal address and returns at once. Binding happens on the new thread,
        /// so a bind failure is only logged by Listen and is never thrown to the caller.
        /// </summary>
        public void Start(string ip, int port)
        {
            IPAddress ipAd = IPAddress.Parse(ip);
            IPEndPoint localEndPoint = new IPEndPoint(ipAd, port);
            ListenManager = new Thread(x => Listen(localEndPoint));
            ListenManager.Start();
        }

        private void Listen(IPEndPoint localEndPoint)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                socket.Bind(localEndPoint);
                // Later accepts still proceed in the loop below, and each one replaces client.
                socket.Listen(0); // 한명만 받음.
                while (true)
                {
                    Logger.Write("Socket", "Listen", Logger.Level.Info, "Listen Start.");
                    // Done is reset before each BeginAccept and set by AcceptCallback, so the loop
                    // keeps exactly one accept pending at a time instead of spinning.
                    Done.Reset();
                    socket.BeginAccept(new AsyncCallback(AcceptCallback), socket);
                    Done.WaitOne();
                }
            }
            catch (ThreadAbortException te)
            {
                Logger.Write("Socket", "Listen", Logger.Level.Warn, te.Message);
                // Reached when CloseSocket aborts this thread; closing the listening socket here
                // releases the bound port.
                socket.Close();
            }
            catch (ObjectDisposedException OE)
            {
                Logger.Write("Socket", "Listen", Logger.Level.Warn, OE.Message);
                //Listen 중지
            }
            //AccpetCallback 비통기 메소드에서 수신해서 catcheBlock으로 넘어오지 않음.
            catch (Exception ex)
            {
                Logger.Write("Socket", "Listen", Logger.Level.Error, ex.Message);
            }
        }
        /// <summary>
        /// The most recently accepted connection; every accept overwrites it, and Send and
        /// CloseSocket use it.
        /// </summary>
        public Socket client;

        private void AcceptCallback(IAsyncResult ar)
        {
            // Signaled first so the listen loop can post the next accept even if EndAccept below
            // throws.
            Done.Set();

            Socket listener = (Socket)ar.AsyncState;
            try
            {
                Socket handler = listener.EndAccept(ar);
                client = handler;
                Logger.Write("Server", "Accept", Logger.Level.Info, "New Accept " + handler.RemoteEndPoint.ToString());
                if (Accepted != null)
                    Accepted(handler.RemoteEndPoint.ToString());

                StateObject state = new StateObject();
                state.workSocket = handler;
                // Starts the receive chain. ReadCallback re-arms it after each read, so one
                // StateObject and its buffer serve this connection for its whole lifetime.
                handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallback), state);

            }
            catch (Exception e)
            {
                if (Disconnected != null)
                    Disconnected("");

                Logger.Write("Socket", "Accept", Logger.Level.Error, e.Message);
            }

        }

        private void ReadCallback(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.workSocket;

            try
            {
                // The 5000 ms timeout does not bound EndReceive; it applies to the blocking
                // Receive calls below that finish a frame or a file. A timeout there lands in the
                // catch that closes the connection.
                handler.ReceiveTimeout = 5000;
                int BytesRead = handler.EndReceive(ar);

                if (BytesRead > 0)
                {
                    // A frame is 0xAA, a command byte, a four-byte length in the machine's byte
                    // order, then that many ASCII JSON bytes. A read that does not start with 0xAA
                    // is dropped, and receiving resumes.
                    if (state.buffer[0] == 0xAA)
                    {
                        if (state.buffer[1] == 0x01)
                        {
                            int len = BitConverter.ToInt32(state.buffer, 2); //패킷의 길이.
                            byte[] jsonData = new byte[len];
                            int alreadyRecived = 0;
                            byte[] tempCash = new byte[10000];

                            // Example: with len 100, a 106-byte read holds the whole frame. With a
                            // 50-byte read, 44 bytes are copied and the loop reads the other 56.
                            // Each Receive is capped at the bytes still missing, so no bytes of a
                            // following frame are taken.
                            if (BytesRead == len + 6) //남은 데이터가 없는 경우
                            {
                                Array.Copy(state.buffer, 6, jsonData, 0, BytesRead - 6);
                            }

                            else
                            {
                                if (BytesRead > 6) //길이 제외한 데이터가 있다
                                {
                                    alreadyRecived = Math.Min(len, BytesRead - 6);
                                    Array.Copy(state.buffer, 6, jsonData, 0, alreadyRecived);

                                    while (len > alreadyRecived)
                                    {
                                        tempCash = new byte[10000];
                                        BytesRead = handler.Receive(tempCash, Math.Min(len - alreadyRecived, tempCash.Length), SocketFlags.None);
                                        // 0 bytes: the client closed before the whole frame came, which ends the connection below.
                                        if (BytesRead == 0) throw new SocketException((int)SocketError.ConnectionReset);
                                        Array.Copy(tempCash, 0, jsonData, alreadyRecived, BytesRead);
                                        alreadyRecived += BytesRead;
                                    }
                                }
                            }
                            string content = Encoding.ASCII.GetString(jsonData, 0, len);
                            Logger.Write("Server", "Receive", Logger.Level.Info, content);
                            // Malformed JSON throws here and takes the catch path that closes the
                            // connection.
                            Android ReceivedData = JsonConvert.DeserializeObject<Android>(content);
                            
                            if (ReqGain != null)
                                ReqGain(ReceivedData);
                        }
                        else if(state.buffer[1] == 0x02)
                        {
                            // Framing is the same as for command 0x01; the Length field of the
                            // JSON then gives how many raw file bytes follow the frame.
                            int len = BitConverter.ToInt32(state.buffer, 2); //패킷의 길이.
                            byte[] jsonData = new byte[len];
                            int alreadyRecived = 0;
                            byte[] tempCash = new byte[10000];

                            if (BytesRead == len + 6) //남은 데이터가 없는 경우
                            {
                                Array.Copy(state.buffer, 6, jsonData, 0, BytesRead - 6);
                            }

                            else
                            {
                                if (BytesRead > 6) //길이 제외한 데이터가 있다
                                {
                                    alreadyRecived = Math.Min(len, BytesRead - 6);
                                    Array.Copy(state.buffer, 6, jsonData, 0, alreadyRecived);

                                    while (len > alreadyRecived)
                                    {
                                        tempCash = new byte[10000];
                                        BytesRead = handler.Receive(tempCash, Math.Min(len - alreadyRecived, tempCash.Length), SocketFlags.None);
                                        // 0 bytes: the client closed before the whole frame came, which ends the connection below.
                                        if (BytesRead == 0) throw new SocketException((int)SocketError.ConnectionReset);
                                        Array.Copy(tempCash, 0, jsonData, alreadyRecived, BytesRead);
                                        alreadyRecived += BytesRead;
                                    }
                                }
                            }
                            string content = Encoding.ASCII.GetString(jsonData, 0, len);
                            Logger.Write("Server", "Receive", Logger.Level.Info, content);
                            Android ReceivedData = JsonConvert.DeserializeObject<Android>(content);
                            int filelength = ReceivedData.Length;
                            byte[] ReceivedFiles = new byte[filelength];
                            // Bytes after the frame in the same read are the start of the file.
                            int alreadyRecived_file = Math.Max(0, Math.Min(filelength, BytesRead - 6 - len));
                            state.buffer.Skip(6 + len).Take(alreadyRecived_file).ToArray().CopyTo(ReceivedFiles, 0);
                            Logger.Write("Server", "Recived", Logger.Level.Info, "Wait " + filelength + " Byte File");
                            // A zero length means no file follows, so no event is raised and the
                            // next frame is awaited.
                            if (filelength == 0)
                            {
                                Logger.Write("Server", "Recived", Logger.Level.Warn, "Wonrg file. Wainting next data");
                                handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallback), state);
                                return;
                            }

                            while(alreadyRecived_file < filelength)
                            {
                                tempCash = new byte[10026];
                                // Each Receive is capped at the bytes still missing, so the bytes
                                // of the next frame stay in the socket.
                                int iRx = handler.Receive(tempCash, Math.Min(filelength - alreadyRecived_file, tempCash.Length), SocketFlags.None);
                                // 0 bytes: the client closed before the whole file came.
                                if (iRx == 0) throw new SocketException((int)SocketError.ConnectionReset);
                                Array.Copy(tempCash, 0, ReceivedFiles, alreadyRecived_file, iRx);
                                alreadyRecived_file += iRx;
                            }

                            Logger.Write("Server", "Recived", Logger.Level.Info, alreadyRecived_file + "Byte file Recevie complete");

                            if (ReceivedFile != null)
                            {
                                ReceivedFile(ReceivedData, ReceivedFiles);
                            }

                        }
                        else if (state.buffer[1] == 0x03)
                        {
                            if(ReqPos != null)
                            {
                                ReqPos();
                            }
                        }
                        else if (state.buffer[1] == 0x04)
                        {
                            if (ReqShowID != null)
                            {
                                ReqShowID();
                            }
                        }
                        else if (state.buffer[1] == 0x05)
                        {
                            if (ReqClearID != null)
                            {
                                ReqClearID();
                            }
                        }
                    }

                    // Re-arms the receive after every handled or ignored read. The next read
                    // overwrites the buffer, so any bytes left in it past what was processed are
                    // discarded.
                    handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallback), state);
                }
                else // 데이터가 없을때, 연결을 종료한다.
                {
                    // Zero bytes from EndReceive means the peer closed the connection.
                    Logger.Write("Socket", "Recived", Logger.Level.Warn, " Disconnected.");
                    if (Disconnected != null)
                        Disconnected(handler.RemoteEndPoint.ToString());
                    handler.Close();
                }
            }
            catch (ObjectDisposedException ODE)
            {
                // Raised when the socket was already closed, for example by CloseSocket; no
                // Disconnected event is raised in that case.
                Logger.Write("Socket", "Recived", Logger.Level.Error, ODE.Message);
            }
            catch(Exception e)
            {
                // Any other failure, including the ConnectionReset thrown for a truncated frame or
                // file, reports the peer and closes the socket, which ends the receive chain.
                if (Disconnected != null)
                    Disconnected(handler.RemoteEndPoint.ToString());
                handler.Close();
                Logger.Write("Socket", "Recived", Logger.Level.Error, e.Message);
            }
        }
        /// <summary>
        /// Fire-and-forget send to client. The data is silently dropped when no client is set or it
        /// is not connected, and completion is logged in SendCallback.
        /// </summary>
        public void Send(byte[] data)
        {
            try
            {
                if(client != null)
                {
                    if (client.Connected)
                        client.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(SendCallback), client);
                }
                
            }
            catch (ObjectDisposedException OE)
            {
                //전송시 소켓이 끊어진것.
            }
            catch (Exception e)
            {
                if (Disconnected != null)
                    Disconnected(client.RemoteEndPoint.ToString());
                client.Close();
                Logger.Write("Server", "Send", Logger.Level.Error, e.Message);
            }
        }

        /// <summary>
        /// EndSend returns the byte count, but only a completion message is logged.
        /// </summary>
        private void SendCallback(IAsyncResult ar)
        {
            Socket handler = (Socket)ar.AsyncState;

            try
            {
                // 데이터 전송을 완료한다.
                int iSent = handler.EndSend(ar);
                Logger.Write("Server", "Send", Logger.Level.Info, "Send Complete");
            }
            catch (ObjectDisposedException OE)
            {
                //전송시 소켓이 끊어진것.
            }
            catch (Exception e)
            {
                // Reports the address of the current client field, while the socket closed is the
                // one the send was made on.
                if (Disconnected != null)
                    Disconnected(client.RemoteEndPoint.ToString());
                handler.Close();
                Logger.Write("Server", "Send", Logger.Level.Error, e.Message);
            }

        }

        #endregion

        #region SocketServer Close
        /// <summary>
        /// Aborts the listen thread, whose catch closes the listening socket, then closes client.
        /// With no client yet, client.Close throws NullReferenceException; the last catch absorbs
        /// it because it checks client for null first.
        /// </summary>
        public void CloseSocket()
        {
            try
            {
                if (ListenManager != null)
                    ListenManager.Abort();

                client.Close();
            }
            catch (ObjectDisposedException OE)
            {
                //전송시 소켓이 끊어진것.
                //Client 가 Dispose 되는 시점에 서버가 수신하는 경우 발생.
            }
            catch (Exception e)
            {
                if(client != null)
                {
                    if (Disconnected != null)
                        Disconnected(client.RemoteEndPoint.ToString());
                    client.Close();
                    Logger.Write("Socket", "Close", Logger.Level.Error, e.Message);
                }
                
            }
        }
        #endregion

        #region StateObject & Event
        //Accept완료 또는 실패
        ManualResetEvent Done = new ManualResetEvent(false);
        #endregion
    }

    /// <summary>
    /// Per-connection receive state passed through BeginReceive; every read on the connection
    /// reuses the 1024-byte buffer.
    /// </summary>
    internal class StateObject
    {
        public Socket workSocket = null;
        public const int BufferSize = 1024;
        public byte[] buffer = new byte[BufferSize];
    }
}
