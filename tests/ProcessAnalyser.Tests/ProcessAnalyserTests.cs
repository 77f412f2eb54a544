/*
 * Runs the ProcessAnalyser executable against a helper process whose two threads deadlock on each
 * other's lock, and reads the JSON it writes to stdout as a ProcessDumpResponse. With /d the
 * response reports the deadlock and which thread waits for which; without it, thread stacks are
 * still reported but no deadlock is named.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using ProcessDump;

namespace ProcessAnalyser.Tests;

public class ProcessAnalyserTests
{
    private static string Exe(string name) => Path.Combine(AppContext.BaseDirectory, name + (OperatingSystem.IsWindows() ? ".exe" : ""));

    // Started as ServiceStudio.ProcessWatcher and ServiceStudio.WebViewImplementation.Framework start it: the executable beside the assembly, stdout read to the end, then WaitForExit.
    private static (int ExitCode, string Output) RunAnalyser(string arguments)
    {
        using var p = Process.Start(new ProcessStartInfo
        {
            FileName = Exe("ProcessAnalyser"),
            Arguments = arguments,
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true
        })!;
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return (p.ExitCode, output);
    }

    [Fact]
    public void DeadlockedThreadsAreReportedOnlyWithD()
    {
        using var target = Process.Start(new ProcessStartInfo { FileName = Exe("Deadlock"), RedirectStandardOutput = true, UseShellExecute = false })!;
        try
        {
            // The helper prints ready only after both threads are blocked, so the analyser never
            // runs before the deadlock exists.
            Assert.Equal("ready", target.StandardOutput.ReadLine());

            var (exitCode, output) = RunAnalyser(target.Id + " /d");
            Assert.Equal(0, exitCode);
            var response = JsonConvert.DeserializeObject<ProcessDumpResponse>(output)!;
            Assert.True(response.Success, response.ErrorMessage);
            Assert.True(response.Info.IsDeadlocked);
            var waiting = response.Info.Threads.Where(t => t.WaitingFor.Length > 0).ToArray();
            Assert.Equal(2, waiting.Length);
            Assert.Equal(new[] { waiting[1].Id }, waiting[0].WaitingFor);
            Assert.Equal(new[] { waiting[0].Id }, waiting[1].WaitingFor);
            Assert.Equal(new[] { $"{waiting[0].Id} waiting for {waiting[1].Id}", $"{waiting[1].Id} waiting for {waiting[0].Id}" }, response.Info.WaitingFor);
            // Each waiting thread holds exactly one sync block, the first lock it took.
            Assert.All(waiting, t => Assert.Single(t.SyncBlockHeld));

            (exitCode, output) = RunAnalyser(target.Id.ToString());
            Assert.Equal(0, exitCode);
            response = JsonConvert.DeserializeObject<ProcessDumpResponse>(output)!;
            Assert.False(response.Info.IsDeadlocked);
            Assert.Empty(response.Info.WaitingFor);
            Assert.Contains(response.Info.Threads, t => t.Stack.Any(f => f.Contains("Monitor.Enter")));
        }
        finally
        {
            // The deadlocked helper never exits on its own.
            target.Kill();
        }
    }

    [Fact]
    public void NonNumericPidExitsMinusOneAndWritesNothing()
    {
        var (exitCode, output) = RunAnalyser("notapid /d");
        // Unix keeps only 8 bits of an exit status, so -1 is seen there as 255.
        Assert.Equal(OperatingSystem.IsWindows() ? -1 : 255, exitCode);
        Assert.Equal("", output);
    }
}
