namespace ServiceStudio.View;

using System;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;

/// <summary>
/// Represents a variable/attribute that can have test values, such as inputs/locals of screens/actions, attributes of structures, etc
/// </summary>
public sealed class TestInputEntry : BindableObject {
	readonly IObjectWithTestValue testValueOwner;
	readonly Func<string> testValue;
	readonly Func<string> toolTip;

	// A number that is incremented to represent a variation of the object value
	// Basically used by multi-select combo mechanism to detect if TestValueOwner was changed
	long generation;
	/// <summary>
	/// The generation snapshot lets Refresh detect later view changes to the owner; the owner must
	/// be non-null.
	/// </summary>
	public TestInputEntry(IObjectWithTestValue testValueOwner, Func<string> testValue, Func<string> toolTip) {
		this.testValueOwner = testValueOwner;
		this.testValue = testValue;
		this.toolTip = toolTip;

		generation = testValueOwner.AsAbstractObject.ViewGeneration;
	}

	public void Refresh() {
		// Raises a notification only when the owner's view generation moved on since the last
		// snapshot, then takes the new value.
		if (generation != testValueOwner.AsAbstractObject.ViewGeneration) {
			generation = testValueOwner.AsAbstractObject.ViewGeneration;
			Notify(this, (TestInputEntry inputEntry) => inputEntry.TestValueOwner);
		}
	}

	public IObjectWithTestValue TestValueOwner {
		get { return testValueOwner; }
	}

	public string TestValue {
		// Evaluated on every read, so bindings always see the current value.
		get { return testValue(); }
	}

	public Func<string> ToolTip {
		get { return toolTip; }
	}

	public override bool Equals(object obj) {
		TestInputEntry other = obj as TestInputEntry;
		// Identity follows the owner only, so two entries for the same owner are equal whatever
		// their value or tooltip.
		return other != null && testValueOwner.Equals(other.testValueOwner);
	}

	public override int GetHashCode() {
		return testValueOwner.GetHashCode();
	}

	/// <summary>
	/// Returns the string representation of the test input entry
	/// </summary>
	public override string ToString() {
		return testValueOwner.AsAbstractObject.DisplayName;
	}
}
