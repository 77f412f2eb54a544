/*
 * Talks to the remote desktop client over a virtual channel opened for the current session. The
 * constructor opens the channel by name. Start sends a handshake carrying a per-instance id and,
 * outside debug mode, blocks reading until one reply arrives or ten seconds pass, then hands that
 * reply to the callback. SendMessage writes UTF-8 text and remembers it for LastMessageSent, and
 * Stop closes the channel.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ServiceStudio.Embedded.RDPServer
{
    internal class MessageService : IMessageService
    {
        private class WtsApi32
        {
            [DllImport("Wtsapi32.dll", SetLastError = false)]
            public static extern IntPtr WTSVirtualChannelOpen(
                          IntPtr server,
                          int sessionId,
                          [MarshalAs(UnmanagedType.LPStr)] string virtualName);

            [DllImport("Wtsapi32.dll", SetLastError = true)]
            public static extern bool WTSVirtualChannelWrite(
                IntPtr channelHandle,
                byte[] buffer,
                int length,
                ref int bytesWritten);

            [DllImport("Wtsapi32.dll", SetLastError = true)]
            public static extern int WTSVirtualChannelRead(
                IntPtr hChannel,
                uint Timeout,
                [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] Buffer,
                uint BufferSize,
                out uint BytesRead);

            [DllImport("Wtsapi32.dll")]
            public static extern bool WTSVirtualChannelClose(
                IntPtr channelHandle);
        }

        private IntPtr pipeHandle;
        private Action<string> OnMessageReceived;

        private string _lastMessage;

        public string LastMessageSent()
        {
            return _lastMessage;
        }

        public string GetUID()
        {
            return UID;
        }

        /// <summary>
        /// Created once per instance from a new Guid; the handshake sends it, and the file watcher
        /// looks for it as a file-name prefix.
        /// </summary>
        private readonly string UID = Base64.ToBase64(Guid.NewGuid());

        public MessageService(string pipeName, Action<string> onMessageReceived)
        {
            // Zero and -1 select the current server and the current session.
            pipeHandle = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, pipeName);
            OnMessageReceived = onMessageReceived;
        }

        public void Start()
        {
            SendMessage("Handshake_" + UID);

            //on debug, we don't want the app to be hanging waiting for input
            if (!Runtime.Instance.DebugMode)
                ReadMessages();
        }

        public void Stop()
        {
            WtsApi32.WTSVirtualChannelClose(pipeHandle);
        }

        public void SendMessage(string message)
        {
            // Recorded before the write, so it holds the last attempt even if the write fails.
            _lastMessage = message;
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            int bytesWritten = 0;
            WtsApi32.WTSVirtualChannelWrite(pipeHandle, bytes, bytes.Length, ref bytesWritten);
        }

        private void ReadMessages()
        {
            var buffer = new byte[10240];
            DateTime start = DateTime.Now;

            while ((DateTime.Now - start).TotalSeconds < 10) //10 sec timeout
            {
                uint BytesRead = 0;
                // The read waits at most for the time left of the ten-second limit.
                uint timeout = (uint)Math.Max(0, 10000 - (DateTime.Now - start).TotalMilliseconds);
                var ret = WtsApi32.WTSVirtualChannelRead(pipeHandle, timeout, buffer, (uint)buffer.Length, out BytesRead);
                // A zero return or an empty read loops again until the time runs out; the first
                // message with data is the only one delivered.
                if (ret != 0 && BytesRead > 0)
                {
                    string str = Encoding.UTF8.GetString(buffer, 0, (int)BytesRead);
                    OnMessageReceived(str);
                    break;
                }
            }
        }
    }
}
