/*
 * Connects to a named pipe on a fixed server name and exchanges single messages over it, wrapping
 * each read or write in a new PipeMessageStream over the same connected stream. GetOrCreateAsync
 * writes a request and then awaits the reply, giving one request/response round trip per
 * connection.
 */
using System;
using System.IO.Pipes;
using System.Threading.Tasks;

internal class PipeClient : IAsyncTimedStore, IDisposable
{
    private readonly NamedPipeClientStream clientStream;
    public PipeClient(string pipeName, PipeDirection direction = PipeDirection.InOut, TimeSpan? context = null)
    {
        clientStream = new NamedPipeClientStream("$IDEpipe$", pipeName, direction);
        // A null timeout becomes -1, which Connect treats as waiting forever; a 2 second timeout
        // becomes 2000 ms.
        clientStream.Connect((int?)context?.TotalMilliseconds ?? -1);
    }

    public Task<string> GetValueAsync(TimeSpan timeout)
        => new PipeMessageStream(clientStream).ReadMessageAsync(timeout);

    public Task SetValueAsync(string message, TimeSpan timeout)
        => new PipeMessageStream(clientStream).WriteMessageAsync(message, timeout);

    public async Task<string> GetOrCreateAsync(string message, TimeSpan writeTimeout, TimeSpan readTimeout)
    {
        await SetValueAsync(message, writeTimeout);
        return await GetValueAsync(readTimeout);
    }

    public void Dispose()
    {
        clientStream.Close();
        clientStream.Dispose();
    }
}
