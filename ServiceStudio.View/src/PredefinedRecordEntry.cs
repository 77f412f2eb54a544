namespace ServiceStudio.View;

using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

/// <summary>
/// Predefined record entry to be displayed on the presenter
/// </summary>
public sealed class PredefinedRecordEntry {
	readonly AbstractPredefinedRecord predefinedRecord;
	readonly IPropertyFactory name;

	/// <summary>
	/// All the attributes of the PredefinedRecordEntry
	/// </summary>
	public IProperty[] AttributePropertyValues { get; }
	/// <summary>
	/// Model behind this predefined record. This can be null if this is a dummy record.
	/// </summary>
	public AbstractPredefinedRecord PredefinedRecord { get { return predefinedRecord; } }

	///<summary>
	///Creates an entry for a predefined record
	///</summary>
	public PredefinedRecordEntry(AbstractPredefinedRecord predefinedRecord, IPropertyFactory name, IEnumerable<IPropertyFactory> attributeValues) {
		// This constructor leaves AttributePropertyValues null, and the attribute values argument
		// is not stored.
		this.predefinedRecord = predefinedRecord;
		this.name = name;
	}

	/// <summary>
	/// Name of the predefined record. This can be null when this is a predefined record for use in the app (predefined) and not for testing (test).
	/// </summary>
	public IPropertyFactory Name { get { return name; } }


	///<summary>
	///Creates an Entry for a predefined record containing all the attribute values of it.
	///</summary>	
	public PredefinedRecordEntry(AbstractPredefinedRecord predefinedRecord, IEnumerable<IProperty> attributeValues) {
		// This constructor leaves Name null, which makes ToString report a dummy test record when
		// the model is null.
		this.predefinedRecord = predefinedRecord;

		AttributePropertyValues = attributeValues.ToArray();
	}

	/// <summary>
	/// Check if predefined records have the same model
	/// </summary>
	public override bool Equals(object obj) {
		var other = obj as PredefinedRecordEntry;
		// Two dummy entries with a null model compare equal to each other.
		return other != null && predefinedRecord == other.predefinedRecord;
	}

	/// <summary>
	/// Hashcode based on the model
	/// </summary>
	public override int GetHashCode() {
		// Uses the null-tolerant hash so dummy entries with no model can still be hashed.
		return predefinedRecord.SafeGetHashCode();
	}

	/// <summary>
	/// Returns the Name of the predefined Entry, or if this is a dummy record, a dummy record description.
	/// </summary>
	public override string ToString() {
		if (predefinedRecord == null) {
			if (name != null) {
				return "Dummy Static Record";
			} else {
				return "Dummy Test Record";
			}
		}

		return predefinedRecord.DisplayName;
	}
}
