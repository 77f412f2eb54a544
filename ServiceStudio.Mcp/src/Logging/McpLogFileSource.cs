using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Mcp.Logging
{
  /// <summary>
  /// File-sink logger source. Each call formats a line and <c>TryWrite</c>s it onto a bounded
  /// channel (DropWrite); a background consumer task drains it to an appended UTF-8 file under
  /// %Temp%, so the hot path never blocks.
  /// </summary>
  public sealed class McpLogFileSource : ILoggerSource
  {
    private const string ConsumerFaultedLabel = "Mcp.LogFileSourceConsumerFaulted";
    private const string PurgeFailedLabel = "Mcp.LogFileSourcePurgeFailed";
    private const string PurgeFaultedLabel = "Mcp.LogFileSourcePurgeFaulted";
    private const int MaxWriteAttempts = 3;
    private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(25);
    private const int Capacity = 1024;

    /// <summary>
    /// %Temp%\ServiceStudio.MCPServer.Logs\ — appended UTF-8, one logical event per line.
    /// </summary>
    internal const string LogsSubDir = "ServiceStudio.MCPServer.Logs";
    private const int LogRetentionDays = 14;
    private const string LogFileSearchPattern = "mcp-*.log";

    private readonly string logDirectory;
    private readonly Channel<string> queue;
    private readonly Task consumerTask;

    /// <summary>
    /// Completion signal of the retention purge started at construction.
    /// </summary>
    internal Task PurgeTask { get; }

    public McpLogFileSource(string logDirectory = null)
    {
      this.logDirectory = logDirectory ?? Path.Combine(Path.GetTempPath(), LogsSubDir);
      EnsureDirectoryExists(this.logDirectory);

      // Retention runs once at load, never in the write path; a faulted purge is reported.
      PurgeTask = Task.Run(() => PurgeOldLogs(this.logDirectory));
      // OnlyOnFaulted ensures t.Exception is non-null inside the continuation.
      // TaskScheduler.Default keeps it off any UI context.
      PurgeTask.ContinueWith(
        t => McpTelemetry.LogFailure(PurgeFaultedLabel, nameof(McpLogFileSource), t.Exception.GetBaseException()),
        CancellationToken.None,
        TaskContinuationOptions.OnlyOnFaulted,
        TaskScheduler.Default);

      // With DropWrite, a full queue of 1024 lines silently discards the new line instead of
      // blocking the caller. SingleReader matches the single consumer task.
      queue = Channel.CreateBounded<string>(new BoundedChannelOptions(Capacity)
      {
        FullMode = BoundedChannelFullMode.DropWrite,
        SingleReader = true
      });
      consumerTask = Task.Run(ConsumeAsync);
      consumerTask.ContinueWith(
        t => McpTelemetry.LogFailure(ConsumerFaultedLabel, nameof(McpLogFileSource), t.Exception.GetBaseException()),
        CancellationToken.None,
        TaskContinuationOptions.OnlyOnFaulted,
        TaskScheduler.Default);
    }

    private async Task ConsumeAsync()
    {
      await foreach (string line in queue.Reader.ReadAllAsync())
      {
        // Resolved per line — a day boundary mid-run rolls the file. A line that still fails
        // after the retry budget is dropped.
        string path = CurrentFilePath();
        // Only IOException is retried, with 25 ms waits, for at most three attempts.
        // UnauthorizedAccessException drops the line at once, since retrying won't change the
        // outcome.
        for (int attempt = 1; attempt <= MaxWriteAttempts; attempt++)
        {
          try
          {
            await File.AppendAllTextAsync(path, line + Environment.NewLine);
            break;
          }
          catch (IOException) when (attempt < MaxWriteAttempts)
          {
            await Task.Delay(RetryDelay);
          }
          catch (IOException)
          {
            break;
          }
          catch (UnauthorizedAccessException)
          {
            break;
          }
        }
      }
    }

    public void Log(string title, Dictionary<string, string> data)
    {
      // The TryWrite result is ignored, so a line dropped because the queue is full leaves no
      // trace.
      queue.Writer.TryWrite(FormatLine(title, data));
    }

    private string CurrentFilePath()
    {
      // The date comes from UTC, so the file rolls at UTC midnight, not local midnight. For
      // example, the name is mcp-20240105.log for any UTC time on that day.
      return Path.Combine(logDirectory, $"mcp-{DateTime.UtcNow:yyyyMMdd}.log");
    }

    /// <summary>
    /// One logical event per line: <c>{ISO-UTC timestamp} [{title}] {k=v ...}</c>, with
    /// <c>\</c> → <c>\\</c>, CR → <c>\r</c>, and LF → <c>\n</c> so record-per-line holds even when a
    /// value carries newlines.
    /// </summary>
    private static string FormatLine(string title, Dictionary<string, string> data)
    {
      string timestamp = DateTime.UtcNow.ToString("O");
      // A null data dictionary produces an empty field list, so the line ends with the bracketed
      // title and a trailing space.
      string[] fields = data?.Select(kvp => kvp.Key + "=" + Escape(kvp.Value)).ToArray()
                        ?? Array.Empty<string>();
      return $"{timestamp} [{Escape(title)}] {string.Join(" ", fields)}";
    }

    private static string Escape(string value)
    {
      if (string.IsNullOrEmpty(value))
        return string.Empty;

      // Backslashes are escaped first. Otherwise the backslashes added for \r and \n would be
      // doubled again. For example, a value of a, a backslash, then LF becomes a\\\n.
      return value.Replace("\\", "\\\\")
                  .Replace("\r", "\\r")
                  .Replace("\n", "\\n");
    }

    private static void PurgeOldLogs(string dir)
    {
      // Age is judged by last write time, not by the date in the file name. A file written within
      // the last 14 days survives even if its name is older.
      DateTime cutoffUtc = DateTime.UtcNow.AddDays(-LogRetentionDays);
      IEnumerable<string> files;
      try
      {
        // ToList forces the enumeration inside the try, so directory errors are caught here and
        // not later in the loop.
        files = Directory.EnumerateFiles(dir, LogFileSearchPattern).ToList();
      }
      catch (IOException e)
      {
        McpTelemetry.LogFailure(PurgeFailedLabel, nameof(McpLogFileSource), e);
        return;
      }
      catch (UnauthorizedAccessException e)
      {
        McpTelemetry.LogFailure(PurgeFailedLabel, nameof(McpLogFileSource), e);
        return;
      }

      foreach (string path in files)
      {
        try
        {
          // Each file is handled on its own, so one locked or protected file doesn't stop the
          // remaining deletions.
          if (File.GetLastWriteTimeUtc(path) < cutoffUtc)
            File.Delete(path);
        }
        catch (IOException e)
        {
          McpTelemetry.LogFailure(PurgeFailedLabel, nameof(McpLogFileSource), e);
        }
        catch (UnauthorizedAccessException e)
        {
          McpTelemetry.LogFailure(PurgeFailedLabel, nameof(McpLogFileSource), e);
        }
      }
    }

    private static void EnsureDirectoryExists(string dir)
    {
      try
      {
        Directory.CreateDirectory(dir);
      }
      catch (IOException)
      {
        // Non-fatal — the consumer's retry budget absorbs the failure.
      }
      catch (UnauthorizedAccessException)
      {
        // Same — e.g. %TEMP% locked down by policy.
      }
    }
  }
}
