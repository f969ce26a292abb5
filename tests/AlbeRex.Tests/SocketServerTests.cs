/*
 * Starts a SocketServer on a free loopback port and plays the client side over TCP. The client
 * writes frames built by Frame: a marker byte, a command byte, a four-byte body length and an
 * ASCII JSON body. Each test hooks the server's events to ManualResetEvents or flags before Start
 * and waits on them for at most five seconds. The server is closed in a finally block, so it is
 * shut even when an assertion fails. The cases are a parsed gain frame followed by the two-byte
 * position frame, frames cut off by the client closing its sending side, and a zero-length file
 * frame that must neither raise ReceivedFile nor drop the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DorveTra.MCE.DataModel.Json;
using DorveTra.MCE.Device;
using Xunit;

namespace AlbeRex.Tests
{
    /// <summary>
    /// The MCE server as MCEMainV starts it (Server.Start(address, port)), with a client that plays
    /// the companion mobile app on this machine's loopback address.
    /// </summary>
    public class SocketServerTests
    {
        /// <summary>
        /// Two items on a one-row, two-column layout; the second carries RGain 600, GGain 10, BGain
        /// 20 and BackLight -5, so the gain test can check what the data model does with values
        /// outside its range.
        /// </summary>
        private const string GainJson =
            "{\"ROW\":1,\"COLUMN\":2,\"RefID\":7,\"ITEM\":[" +
            "{\"ROW\":1,\"COLUMN\":1,\"ID\":1,\"RGain\":256,\"GGain\":250,\"BGain\":240,\"BackLight\":80}," +
            "{\"ROW\":1,\"COLUMN\":2,\"ID\":2,\"RGain\":600,\"GGain\":10,\"BGain\":20,\"BackLight\":-5}]}";

        /// <summary>
        /// Byte 0 is always 0xAA and byte 1 the command, bytes 2–5 hold the body length from
        /// BitConverter in the machine's byte order, and the ASCII body follows. For example
        /// {"Length":0} is 12 bytes, giving an 18-byte frame; a null json gives an empty body and a
        /// 6-byte frame.
        /// </summary>
        private static byte[] Frame(byte command, string json)
        {
            byte[] body = Encoding.ASCII.GetBytes(json ?? "");
            byte[] frame = new byte[6 + body.Length];
            frame[0] = 0xAA;
            frame[1] = command;
            BitConverter.GetBytes(body.Length).CopyTo(frame, 2);
            body.CopyTo(frame, 6);
            return frame;
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static TcpClient Connect(int port)
        {
            // The server may not be listening yet right after Start, so connecting is retried
            // every 100 ms; the 51st failure (i = 50) is rethrown, about five seconds in all.
            for (int i = 0; ; i++)
            {
                try { return new TcpClient("127.0.0.1", port); }
                catch (SocketException) { if (i == 50) throw; Thread.Sleep(100); }
            }
        }

        [Fact]
        public void GainFrameHandsOnParsedDataAndPositionFrameRaisesReqPos()
        {
            SocketServer server = new SocketServer();
            Android received = null;
            ManualResetEvent gainDone = new ManualResetEvent(false), posDone = new ManualResetEvent(false);
            server.ReqGain += data => { received = data; gainDone.Set(); };
            server.ReqPos += () => posDone.Set();
            int port = FreePort();
            server.Start("127.0.0.1", port);
            try
            {
                using (TcpClient client = Connect(port))
                {
                    NetworkStream stream = client.GetStream();
                    // Command 0x01 with the gain JSON is the frame the server answers with
                    // ReqGain.
                    byte[] gain = Frame(0x01, GainJson);
                    stream.Write(gain, 0, gain.Length);
                    Assert.True(gainDone.WaitOne(5000), "ReqGain was not raised");

                    Assert.Equal(2, received.COLUMN);
                    Assert.Equal(7, received.RefID);
                    Assert.Equal(new[] { 1, 2 }, received.ITEM.ConvertAll(i => i.ID));
                    Assert.Equal(256, received.ITEM[0].RGain);
                    Assert.Equal(240, received.ITEM[0].BGain);
                    // Out-of-range values from the app are clamped by the data model.
                    Assert.Equal(512, received.ITEM[1].RGain);
                    Assert.Equal(0, received.ITEM[1].BackLight);

                    // The position frame is only the marker and the command, with no length and no
                    // body.
                    byte[] pos = { 0xAA, 0x03 };
                    stream.Write(pos, 0, pos.Length);
                    Assert.True(posDone.WaitOne(5000), "ReqPos was not raised");
                }
            }
            finally
            {
                server.CloseSocket();
            }
        }

        /// <summary>
        /// The app closes its side part-way through a frame: inside the JSON, or inside the file that
        /// the JSON announces. Kept is how many bytes of the frame and file are sent.
        /// </summary>
        [Theory]
        [InlineData(0x01, GainJson, 26)]
        [InlineData(0x02, "{\"Length\":100}", 30)]
        public void FrameCutShortByTheClosingClientEndsInDisconnected(byte command, string json, int kept)
        {
            SocketServer server = new SocketServer();
            ManualResetEvent disconnected = new ManualResetEvent(false);
            server.Disconnected += ip => disconnected.Set();
            int port = FreePort();
            server.Start("127.0.0.1", port);
            try
            {
                using (TcpClient client = Connect(port))
                {
                    byte[] frame = Frame(command, json);
                    // sent is zero-filled past the frame. For the file case, kept = 30 sends the
                    // 20-byte frame plus 10 of the 100 file bytes the JSON announces; for the gain
                    // case, the 26 bytes are the 6-byte header and the first 20 bytes of JSON.
                    byte[] sent = new byte[kept];
                    Array.Copy(frame, sent, Math.Min(kept, frame.Length));
                    client.GetStream().Write(sent, 0, kept);
                    // Shutting down the sending side, rather than closing, lets the server see the
                    // end of the stream while the client object stays open.
                    client.Client.Shutdown(SocketShutdown.Send);
                    Assert.True(disconnected.WaitOne(5000), "the server kept waiting for the rest of the frame");
                }
            }
            finally
            {
                server.CloseSocket();
            }
        }

        [Fact]
        public void FileFrameWithZeroLengthIsSkippedAndTheClientStaysConnected()
        {
            SocketServer server = new SocketServer();
            // Plain flags are enough here because they are read only after posDone shows the
            // server has gone on to the next frame.
            bool fileReceived = false, disconnected = false;
            ManualResetEvent accepted = new ManualResetEvent(false), posDone = new ManualResetEvent(false);
            server.Accepted += ip => accepted.Set();
            server.ReceivedFile += (data, file) => fileReceived = true;
            server.Disconnected += ip => disconnected = true;
            server.ReqPos += () => posDone.Set();
            int port = FreePort();
            server.Start("127.0.0.1", port);
            try
            {
                using (TcpClient client = Connect(port))
                {
                    // The server reads one frame a receive, so each frame is sent once the one before
                    // it has been taken.
                    Assert.True(accepted.WaitOne(5000), "the connection was not accepted");
                    NetworkStream stream = client.GetStream();
                    // The file frame announces zero bytes, so no file body follows it.
                    byte[] file = Frame(0x02, "{\"Length\":0}");
                    stream.Write(file, 0, file.Length);
                    Thread.Sleep(1000);

                    byte[] pos = { 0xAA, 0x03 };
                    stream.Write(pos, 0, pos.Length);
                    Assert.True(posDone.WaitOne(5000), "the server stopped reading after the empty file frame");
                    // Reaching ReqPos means the empty file frame was passed over, and neither
                    // ReceivedFile nor Disconnected was raised along the way.
                    Assert.False(fileReceived);
                    Assert.False(disconnected);
                }
            }
            finally
            {
                server.CloseSocket();
            }
        }
    }
}
