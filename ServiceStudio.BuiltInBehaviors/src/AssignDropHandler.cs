/*
 * Handles a variable dropped onto an Assign. When the last assignment still has no value, the
 * variable fills that value; otherwise it becomes the target of a new assignment.
 * HandleDropVariableToAssign resolves the name usable from the Assign, checks scope and type, and
 * writes the assignments unless in test mode. It returns that name for the feedback, or null, in
 * which case the base handling runs.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio {
namespace DragDrop {

public sealed class AssignDropHandler : OverDropTargetAbstractDropHandler<AssignDropHandler, Assign> {
	protected override DropResult Handle(Assign assign, DropParameters dropParameters) {
		if (AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes)) {
			// Example: if the last assignment's Value is null, the value property is chosen; if
			// the list is empty or the last assignment is complete, the variable (target) property
			// is chosen.
			ExpressionPropertyDescriptor<Assignment> expPropDescriptor = (assign.Assignments.IsEmpty() || (assign.Assignments.Last().Value != null)) ?
				Assignment.VariablePropertyDescriptor : Assignment.ValuePropertyDescriptor;
			string usedNameOrNull = HandleDropVariableToAssign(dropParameters.ObjectBeingDragged as AbstractVariable, assign, expPropDescriptor, dropParameters.TestOnly);
			if (usedNameOrNull != null) {
				// The result points at the last assignment, which after a real drop is either the
				// newly added one or the one just filled, and at the property that was set.
				return new DropResult(new DropFeedback(DropType.Copy, ((AbstractObject)dropParameters.ObjectBeingDragged).Icon, usedNameOrNull), assign.AbstractObjectKind, assign.Assignments.LastOrDefault(), false, null, expPropDescriptor.AsPropertyDescriptor);
			}
		}
		return BaseHandle(assign, dropParameters);
	}

	private static string HandleDropVariableToAssign(AbstractVariable variable, Assign assign, IExpressionPropertyDescriptor prop, bool testOnly) {
		if (variable == null) {
			return null;
		}
		// An empty name means the variable cannot be referenced from here, and it is turned into a
		// rejection below.
		string usedNameOrEmptyString = string.Empty;
		if (variable is AbstractScopedVariable) {
			// A scoped variable is usable when the Assign sits in the variable's own parent or
			// anywhere below it.
			if ((assign.Parent == variable.GetParent()) ||												// Can apply the local scope
				assign.Parent.AsAbstractObject.IsChildOf(variable.GetParent())) {	// Can apply downwards scope
				usedNameOrEmptyString = variable.Name;
			}
		} else if ((variable is AbstractGlobalVariable) && (assign.OwnerESpace == variable.OwnerESpace)) {		// Add prefix for reference in the same eSpace
			usedNameOrEmptyString = variable.GetNameUsedInReference(assign);
		}
		if (usedNameOrEmptyString.IsEmpty()) {
			return null;
		}
		// A record-typed variable used as a target expands into one assignment per attribute, each
		// targeting "name.attribute" (e.g. "Customer.Name"), with no type check. The label is set
		// only when empty.
		if ((variable.VariableType is IRecordType variableRecordType) && (prop == Assignment.VariablePropertyDescriptor)) {
			if (!testOnly) {
				foreach (AbstractAttribute attr in variableRecordType.GetAttributes()) {
					Assignment newAssignment = new Assignment(assign);
					prop.AsPropertyDescriptor.SetValue(newAssignment, variable.GetNameUsedInReference(assign) + "." + attr.DisplayName);
				}
				if (assign.Label.IsEmpty()) {
					assign.Label = usedNameOrEmptyString;
				}
			}
		} else {
			Assignment lastLogicAssignment = assign.Assignments.LastOrDefault();
			// The type check uses the last assignment's required type for the chosen property;
			// with no assignments there is nothing to check.
			if ((lastLogicAssignment != null) && !lastLogicAssignment.GetRequiredExpressionTypes(prop).Matches(new ExpressionTypeReference(variable.VariableType))) {
				return null;		// Drop not accepted
			}
			if (!testOnly) {
				// Create or replace
				Assignment assignment = (prop == Assignment.VariablePropertyDescriptor) ? new Assignment(assign) : lastLogicAssignment;
				prop.AsPropertyDescriptor.SetValue(assignment, usedNameOrEmptyString);
			}
		}
		return usedNameOrEmptyString;
	}
}
}
}
