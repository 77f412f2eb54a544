/*
 * Bindable row for a recoverable file: name, path, description and modified time, plus a Checked
 * flag that starts true.
 */
namespace ServiceStudio.View;

using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;

public class RecoveredFile : BindableObject {
	public RecoveredFile(string name, string path, string description, DateTime modifiedDate) {
		Checked = true;
		Name = name;
		Path = path;
		Description = description;
		ModifiedDate = modifiedDate;
	}

	public bool Checked { get; set; }

	public string Name { get; private set; }

	public string Path { get; private set; }

	public string Description { get; private set; }

	public DateTime ModifiedDate { get; private set; }

	public string Tooltip {
		get {
			// Adds the description and a newline only when it is non-empty, then the modified time
			// in the current culture's default date format.
			return (StringUtils.IsEmpty(Description) ? string.Empty : Description + Environment.NewLine)
				+ "Last modified: " + ModifiedDate.ToString();
		}
	}
}
