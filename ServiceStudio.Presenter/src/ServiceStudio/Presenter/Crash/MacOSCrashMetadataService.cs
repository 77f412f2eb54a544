/*
 * Gathers macOS crash reports ending in .ips or .crash that were created within TimeWindowMs
 * before now. They come from the user and system DiagnosticReports folders and their Retired
 * subfolders. Each file is read, and only those IsCrashRelated accepts are kept, up to ten.
 * Folders or files that cannot be read count as empty rather than failing the report. When nothing
 * qualifies, a single placeholder entry is returned instead of an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.Crash;

/// <summary>
/// Metadata provider that captures OS-reported crash reports on macOS and
/// assembles a list of <see cref="CrashMetadataFile" /> objects for the Service Studio failure report.
/// </summary>
public class MacOSCrashMetadataService : BaseCrashMetadataService, ICrashMetadataService
{
	/// <summary>
	/// User-relative folder where macOS records application-generated crash reports.
	/// </summary>
	private const string LibraryDiagnosticsPath = "Library/Logs/DiagnosticReports";

	/// <inheritdoc />
	public IList<CrashMetadataFile> GetCrashMetadataFiles()
	{
		List<CrashMetadataFile> result = new List<CrashMetadataFile>(10);

		DateTime now = DateTime.Now;
		// Only files created strictly after this moment pass the filter built in
		// GetFilesFromCrashHandlerFolders.
		DateTime lowerBoundAgeCreation = now.Subtract(TimeSpan.FromMilliseconds(TimeWindowMs));

		IEnumerable<FileInfo> savedLogFiles = GetFilesFromCrashHandlerFolders(lowerBoundAgeCreation);

		foreach (FileInfo log in savedLogFiles)
		{
			string darwinReportContent = ReadCrashReportContent(log.FullName);
			if (IsCrashRelated(darwinReportContent))
			{
				result.Add(new CrashMetadataFile($"Older Crash Log {log.Name}.txt", darwinReportContent));

				// The enumeration is lazy, so returning at ten also stops any remaining folders
				// from being listed.
				if (result.Count == 10)
				{
					return result;
				}
			}
		}

		if (result.IsEmpty())
		{
			result.Add(new CrashMetadataFile("Crash did not occur through OS handler", "mac os handler is not sent."));
		}

		return result;
	}

	/// <summary>
	/// Folders where macOS may write crash report metadata.
	/// </summary>
	protected virtual string[] GetCrashHandlerFolders()
	{
		string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
		// User folders come before system folders, and this order decides which ten reports are
		// kept when more qualify.
		return new[]
		       {
			       Path.Combine(userProfilePath, LibraryDiagnosticsPath),
			       Path.Combine(userProfilePath, LibraryDiagnosticsPath, "Retired"),
			       Path.Combine("/Library/Logs", "DiagnosticReports"),
			       Path.Combine("/Library/Logs", "DiagnosticReports", "Retired")
		       };
	}

	private IEnumerable<FileInfo> GetFilesFromCrashHandlerFolders(DateTime lowerBoundAge)
	{
		return GetCrashHandlerFolders()
			.Select(directory =>
				Directory.Exists(directory)
					? GetFilesFromDirectory(directory)
						.Where(file => (file.Name.EndsWith(".ips") || file.Name.EndsWith(".crash"))
						               && file.CreationTime > lowerBoundAge)
					: Enumerable.Empty<FileInfo>())
			.SelectMany(collection => collection);
	}

	private static IEnumerable<FileInfo> GetFilesFromDirectory(string directory)
	{
		try
		{
			// Any failure while listing, such as denied access, yields no files for this folder
			// only.
			return new DirectoryInfo(directory).GetFiles();
		}
		catch (Exception)
		{
			return Enumerable.Empty<FileInfo>();
		}
	}

	private static string ReadCrashReportContent(string fileFullName)
	{
		try
		{
			// A failed read gives an empty string, which is still passed to IsCrashRelated.
			return File.ReadAllText(fileFullName);
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}
}
