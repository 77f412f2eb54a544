/*
 * Runs a named-pipe server on a background task that accepts one client at a time, reads one
 * length-prefixed request, passes it to the RequestHandler subscriber and writes back its reply.
 * PipeMessageStream frames each message as a 4-byte length from BitConverter, followed by the
 * UTF-16 text bytes. Calling Dispose cancels the shared token source, which ends the accept loop,
 * and the loop then disposes that source itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.Common.TaskRunner;

class PipeServer : IDisposable
{
    private const int MaxCountOfErrors = 5;

    public event Func<string, string> RequestHandler;

    public event Action<Exception> ErrorOccurred;

    public int RetryLimit { get; set; } = 5;
    readonly CancellationTokenSource _cancellationTokenSource = new();
    private readonly TimeSpan _timeout;

    public PipeServer(string pipeName, TimeSpan timeout,
        PipeDirection pipeDirection = PipeDirection.InOut, int maxNumberOfServerInstances = 1)
    {
        _timeout = timeout;
        TaskRunnerProvider.Instance.Run(async () =>
        {
            // Failures are counted over the server's whole lifetime: with RetryLimit 5, the loop
            // stops at the sixth exception of any kind, including the cancellation thrown by
            // WaitForConnectionAsync.
            int count = 0;
            do
            {
                try
                {
                    using var pipeServer =
                        new NamedPipeServerStream(pipeName, pipeDirection, maxNumberOfServerInstances,
                            PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

                    await pipeServer.WaitForConnectionAsync(_cancellationTokenSource.Token);

                    // A client may connect just as Dispose is called, so the server stops here
                    // instead of serving that client.
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    await HandleConnectionAsync(new PipeMessageStream(pipeServer));
                }
                catch
                {
                    count++;

                    if (count > RetryLimit)
                    {
                        break;
                    }
                }
            } while (!_cancellationTokenSource.IsCancellationRequested);

            // This runs only after the loop has ended, so the token is not read after its source
            // is disposed.
            DisposeResources();
        }, default(CancellationToken));
    }

    async Task HandleConnectionAsync(PipeMessageStream stream)
    {
        // Copying the event to a local keeps the null check and the call on the same delegate,
        // even if subscribers change meanwhile.
        var requestHandler = RequestHandler;

        if (requestHandler == null)
        {
            return;
        }

        try
        {
            //Receive data from the client
            string data = await stream.ReadMessageAsync(_timeout);

            string response = requestHandler.Invoke(data);

            //Send a response to the client
            await stream.WriteMessageAsync(response, _timeout);
        }
        catch (Exception exception)
        {
            // Timeouts, framing errors and handler exceptions are reported here, and the
            // connection then closes without a reply.
            ErrorOccurred?.Invoke(exception);
        }
    }

    protected virtual void DisposeResources()
    {
        _cancellationTokenSource.Dispose();
    }

    public void Dispose()
    {
        _cancellationTokenSource.Cancel();
    }
}

class PipeMessageStream
{
    private readonly Stream _stream;
    private readonly System.Text.UnicodeEncoding _streamEncoding;

    //Implementation of the IPC pipe client connection
    public PipeMessageStream(Stream inputStream)
    {
        _stream = inputStream;
        _streamEncoding = new System.Text.UnicodeEncoding();
    }

    public async Task<string> ReadMessageAsync(TimeSpan timeout)
    {
        // One timeout covers reading both the length prefix and the whole body.
        using var tempTimeoutTokenSource = new CancellationTokenSource(timeout);

        var sizeBuffer = new byte[4]; // Buffer to read message size

        // Read the size of the incoming message (4 bytes)
        await _stream.ReadExactlyAsync(sizeBuffer, tempTimeoutTokenSource.Token);
        // The length counts bytes, not characters, so "hi" in UTF-16 arrives as length 4.
        int messageLength = BitConverter.ToInt32(sizeBuffer, 0);

        if (messageLength < 0)
        {
            throw new InvalidDataException("Invalid message length received from pipe client.");
        }

        using var messageBuffer = new MemoryStream(); // Buffer to read message content
        // Chunks are capped at 81920 bytes. A zero length gives an empty chunk, skips the loop and
        // returns an empty string.
        var chunk = new byte[Math.Min(messageLength, 81920)];

        // Read the actual message content

        int remaining = messageLength;
        while (remaining > 0)
        {
            int read = await _stream.ReadAsync(chunk.AsMemory(0, Math.Min(remaining, chunk.Length)),
                tempTimeoutTokenSource.Token);
            // A zero-byte read means the client closed before sending the full body.
            if (read == 0)
            {
                throw new EndOfStreamException();
            }

            messageBuffer.Write(chunk, 0, read);
            remaining -= read;
        }

        // GetBuffer may return spare capacity, so only the written Length is decoded.
        string message = _streamEncoding.GetString(messageBuffer.GetBuffer(), 0, (int)messageBuffer.Length);

        return message;
    }

    public Task WriteMessageAsync(string message, TimeSpan timeout)
    {
        var response = GetPreparedMessage(message);
        return WriteBytesAsync(response, timeout);
    }


    private async Task WriteBytesAsync(byte[] data, TimeSpan timeout)
    {
        using var tempTimeoutTokenSource = new CancellationTokenSource(timeout);

        await _stream.WriteAsync(data, 0, data.Length, tempTimeoutTokenSource.Token);
        _stream.Flush();
    }


    //Prepare the response message
    private byte[] GetPreparedMessage(string messageString)
    {
        byte[] data = _streamEncoding.GetBytes(messageString);
        byte[] dataLength = BitConverter.GetBytes(data.Length);

        // "hi" becomes 8 bytes: the 4-byte count 4, then the 4 text bytes.
        byte[] message = new byte[data.Length + dataLength.Length];
        dataLength.CopyTo(message, 0);
        data.CopyTo(message, dataLength.Length);

        return message;
    }
}
