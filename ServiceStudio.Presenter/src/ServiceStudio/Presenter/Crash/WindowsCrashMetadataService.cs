/*
 * Pulls crash events from the injected events service and keeps up to ten whose formatted
 * description IsCrashRelated accepts. Each kept event becomes a text file named by its record ID.
 * An exception anywhere in enumeration adds one error entry and keeps the files already collected.
 * An empty list is returned when no event qualifies.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter.OperatingSystemServices;

namespace ServiceStudio.Presenter.Crash;

/// <summary>
/// Metadata provider that captures OS-reported crash reports on Windows and
/// assembles a list of <see cref="CrashMetadataFile" /> objects for the Service Studio failure report.
/// </summary>
public class WindowsCrashMetadataService : BaseCrashMetadataService, ICrashMetadataService
{
	private readonly IWindowsEventsServices windowsEventsServices;

	private IWindowsEventsServices WindowsEventsServices => windowsEventsServices;

	public WindowsCrashMetadataService(IWindowsEventsServices windowsEventsServices)
	{
		this.windowsEventsServices = windowsEventsServices;
	}

	/// <inheritdoc />
	public IList<CrashMetadataFile> GetCrashMetadataFiles()
	{
		List<CrashMetadataFile> result = new List<CrashMetadataFile>(10);
		// This indentation is placed before every description line, beneath the time-and-level
		// header line.
		string formatSpace = new string(' ', 8);

		try
		{
			int count = 0;
			foreach (System.Diagnostics.Eventing.Reader.EventRecord entry in WindowsEventsServices.GetCrashEvents())
			{
				// The count grows only for kept events, so unrelated events do not use up the
				// ten-entry limit.
				if (count >= 10)
				{
					break;
				}

				string description = entry.FormatDescription();
				if (IsCrashRelated(description))
				{
					// The header holds the creation time and level, and every line of the
					// description follows on its own line, indented eight spaces.
					string content = $"{entry.TimeCreated} "
					                 + entry.LevelDisplayName + Environment.NewLine
					                 + formatSpace + description.Replace(Environment.NewLine, Environment.NewLine + formatSpace);

					result.Add(new CrashMetadataFile($"Older Crash Log {entry.RecordId}.txt", content));
					count++;
				}
			}
		}
		catch (Exception exception)
		{
			result.Add(new CrashMetadataFile("Unable to process Windows carsh logs", exception.ToString()));
		}

		return result;
	}
}
