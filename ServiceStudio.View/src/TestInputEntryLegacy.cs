namespace ServiceStudio.View;

using System;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;

/// <summary>
/// Represents a variable/attribute that can have test values, such as inputs/locals of screens/actions, attributes of structures, etc
/// </summary>
public sealed class TestInputEntryLegacy : BindableObject {
	readonly IObjectWithTestValue testValueOwner;
	readonly IPropertyFactory testValue;
	readonly Func<string> toolTip;

	// A number that is incremented to represent a variation of the object value
	// Basically used by dynamic combo list mechanism to detect if TestValueOwner was changed
	long generation;
	/// <summary>
	/// Snapshots the owner's view generation so Refresh can tell when the owner has changed; the
	/// owner must be non-null.
	/// </summary>
	public TestInputEntryLegacy(IObjectWithTestValue testValueOwner, IPropertyFactory testValue, Func<string> toolTip) {
		this.testValueOwner = testValueOwner;
		this.testValue = testValue;
		this.toolTip = toolTip;

		this.generation = testValueOwner.AsAbstractObject.ViewGeneration;
	}

	public void Refresh() {
		// The notification names TestValueOwner so bindings on the owner reread it; unchanged
		// generations stay silent.
		if (this.generation != testValueOwner.AsAbstractObject.ViewGeneration) {
			this.generation = testValueOwner.AsAbstractObject.ViewGeneration;
			Notify(this, (TestInputEntryLegacy inputEntry) => inputEntry.TestValueOwner);
		}
	}

	public IObjectWithTestValue TestValueOwner {
		get { return testValueOwner; }
	}

	public IPropertyFactory TestValue {
		get { return testValue; }
	}

	public Func<string> ToolTip {
		get { return toolTip; }
	}

	public override bool Equals(object obj) {
		TestInputEntryLegacy other = obj as TestInputEntryLegacy;
		// Equality and hash depend on the owner alone, keeping them consistent for use in sets and
		// dictionaries.
		return other != null && this.testValueOwner.Equals(other.testValueOwner);
	}

	public override int GetHashCode() {
		return this.testValueOwner.GetHashCode();
	}

	/// <summary>
	/// Returns the string representation of the test input entry
	/// </summary>
	public override string ToString() {
		return testValueOwner.AsAbstractObject.DisplayName;
	}
}
