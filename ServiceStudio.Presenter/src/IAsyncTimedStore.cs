/*
 * Asynchronous store for a single string value, read, written or got-or-created, each call bounded
 * by a timeout.
 */
using System.Threading.Tasks;

internal interface IAsyncTimedStore
{
    Task<string?> GetValueAsync(System.TimeSpan timeout);
    Task SetValueAsync(string value, System.TimeSpan timeout);
    Task<string?> GetOrCreateAsync(
    string value,
    System.TimeSpan timeout,
    System.TimeSpan expiration);
}
