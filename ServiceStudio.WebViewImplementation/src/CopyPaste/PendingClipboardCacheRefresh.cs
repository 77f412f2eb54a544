using System.Threading.Tasks;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

/// <summary>
/// Tracks one background cache update started for a change token and records which clipboard values
/// were served as guesses while it ran. A single lock guards recording and taking. Once TakeGuesses
/// runs, later recordings are ignored, so the taken set is final. Only the first OML guess is kept.
/// </summary>
internal sealed class PendingClipboardCacheRefresh
{
    private readonly long token;
    private bool isTextGuessed;
    private bool isOmlDataGuessed;
    private byte[]? guessedOmlData;
    private bool areGuessesTaken;
    private readonly object guessesLock = new();

    public PendingClipboardCacheRefresh(long token, Task cacheUpdate)
    {
        this.token = token;
        CacheUpdate = cacheUpdate;
    }

    public Task CacheUpdate { get; }

    public bool IsPending => !CacheUpdate.IsCompleted;

    /// <summary>
    /// Example: a pending refresh for token 7 covers tokens 5 and 7 but not 8.
    /// </summary>
    public bool IsPendingFor(long otherToken) => token >= otherToken && IsPending;

    public void RecordTextGuess()
    {
        lock (guessesLock)
        {
            // Sets the flag only before the guesses are taken, and never clears it.
            isTextGuessed |= !areGuessesTaken;
        }
    }

    public void RecordOmlDataGuess(byte[]? omlData)
    {
        lock (guessesLock)
        {
            // Later OML guesses, and all guesses after taking, are ignored.
            if (areGuessesTaken || isOmlDataGuessed)
            {
                return;
            }

            isOmlDataGuessed = true;
            guessedOmlData = omlData;
        }
    }

    public bool TakeGuesses(
        out bool textGuessed,
        out bool omlDataGuessed,
        out byte[]? omlDataGuess)
    {
        lock (guessesLock)
        {
            areGuessesTaken = true;
            textGuessed = isTextGuessed;
            omlDataGuessed = isOmlDataGuessed;
            omlDataGuess = guessedOmlData;
            // Returns whether any guess was recorded before taking.
            return textGuessed || omlDataGuessed;
        }
    }
}
