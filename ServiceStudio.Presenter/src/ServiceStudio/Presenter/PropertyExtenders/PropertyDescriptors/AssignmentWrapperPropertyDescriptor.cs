/*
 * Edits one side of one assignment row, either the variable or the value, of an Assign node. A row
 * can be a ghost: WrappedObject stays null and the owning Assign stands in for scope and ownership
 * until a value is set. Before a set, MakeConcrete creates the Assignment unless a loaded one is
 * already wrapped. After the set, a row left empty is deleted and becomes a ghost again. The
 * exception is while the active expression editor is editing this very property. Suggestions leave
 * out variables that the other rows already use.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class AssignmentWrapperPropertyDescriptor : WrapperPropertyDescriptor<Assign, Assignment,
        AbstractExpression>, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// The owning Assign. It is kept separately because WrappedObject can be null.
        /// </summary>
        private readonly Assign assign;

        /// <summary>
        /// The name is "Assignment.Row" plus the index, a dot and the wrapped descriptor's name, so
        /// index 2 with a descriptor named N gives "Assignment.Row2.N".
        /// </summary>
        public AssignmentWrapperPropertyDescriptor(Assign assign, Assignment assignment, PropertyDescriptor<Assignment, AbstractExpression> assignmentPropertyDescriptor, int index)
            : base(new PropertyDescriptorInfo(assignmentPropertyDescriptor.PropertyType, "Assignment.Row" + index + "." + assignmentPropertyDescriptor.Name, assignmentPropertyDescriptor.GetDisplayName(assign), null, SName.ChangeAssignmentsOfDataAction, false, false, false, true, true, false, false, null), assignmentPropertyDescriptor, assignment)
        {
            this.assign = assign;
        }

        public override AbstractObject ObjectForScope => WrappedObject ?? (AbstractObject)assign;

        protected override void OnBeforeSetValue(ref object value)
        {
            // A pair of an action and a text is run as a command of its own. The row is not made
            // concrete, and the text becomes the command name.
            if (value is Pair<System.Action, string> pair && pair != null)
            {
                pair.First();
            }
            else
            {
                // A loaded assignment is kept as it is, so a new one is created only for a ghost
                // row or one that is not loaded.
                if (WrappedObject?.IsLoaded == true)
                {
                    return;
                }
                MakeConcrete();
            }
        }

        public override void MakeConcrete()
        {
            // Precondition: this must never replace a loaded assignment.
            DebugExtensions.MustBeTrue(WrappedObject is null || !WrappedObject.IsLoaded);
            WrappedObject = new Assignment(assign);
        }

        protected override CommandResult OnAfterSetValue(object value, CommandResult result)
        {
            if (WrappedObject is null)
            {
                return result;
            }

            // An empty row is removed unless the active editor is an expression editor editing
            // this same property of this Assign. That keeps the row the user is typing into.
            // Clearing WrappedObject turns it back into a ghost.
            if (WrappedObject.IsEmpty)
            {
                if(!(ServiceStudio.Runtime.Instance.GetAggregator(WrappedObject.OwnerESpace).ActiveEditor is IExpressionEditorPresenter activePresenter) || activePresenter.ObjectInEdition != assign || activePresenter.PropertyInEdition != this)
                {
                    WrappedObject.Delete();
                    WrappedObject = null;
                }
            }

            return result;
        }

        public override string GetChangeCommandDisplayName(AbstractObject obj, object value)
        {
            if (value is Pair<System.Action, string> pair && pair != null)
            {
                return pair.Second;
            }

            return base.GetChangeCommandDisplayName(obj, value);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            var entriesToBeExcluded = GetEntriesExcludedFromPredefinedValues(obj);
            if (WrappedProperty == Assignment.VariablePropertyDescriptor)
            {
                return GetAssignmentVariableSuggestions(assign, WrappedObject, entriesToBeExcluded);
            }

            return GetAssignmentExpressionSuggestions(assign, WrappedObject, entriesToBeExcluded);
        }

        public override ISet<ScopeEntry> GetEntriesExcludedFromPredefinedValues(IObject obj)
        {
            var entries = assign.SafeGetChildCollection<Assignment>(CollectionIndex.Assignments);
            IEnumerable<ScopeEntry> variableEntries;
            // On the value side, the variables assigned by the other rows are excluded. On the
            // variable side, the variables that the other rows' values refer to are excluded
            // instead.
            if (WrappedProperty == Assignment.ValuePropertyDescriptor)
            {
                variableEntries = entries.Where(IsNotTargetVariable).Select(assignment => ScopeUtils.TryGetSingleVariableScopeEntry(assignment.Variable)).Where(scopeEntry => scopeEntry != null);
            }
            else
            {
                variableEntries = entries.Where(IsNotTargetVariable).Select(assignment => ScopeUtils.TryGetSingleVariableScopeEntry(assignment.Value)).Where(scopeEntry => scopeEntry != null);
            }

            // The row's own variable is also excluded, together with all its ancestor scope
            // entries.
            var scopeEntry = ScopeUtils.TryGetSingleVariableScopeEntry(WrappedObject?.Variable);
            if (scopeEntry != null)
            {
                variableEntries = variableEntries.Concat(scopeEntry).Concat(scopeEntry.GetScopeEntryAncestors());
            }

            return new HashSet<ScopeEntry>(variableEntries);
        }

        /// <summary>
        /// The position is 1-based: the third of five rows gives 3, and a ghost gives the row count
        /// plus one, so 6 with five rows.
        /// </summary>
        public int AssignmentPosition
            => WrappedObject?.Parent.Assignments.IndexOf(WrappedObject) + 1 ?? assign.Assignments.Count + 1;

        public bool IsVariable(int position) =>
            WrappedProperty == Assignment.VariablePropertyDescriptor && AssignmentPosition == position;

        public bool IsValue(int position) =>
            WrappedProperty == Assignment.ValuePropertyDescriptor && AssignmentPosition == position;

        public CollectionIndex CollectionIndex => CollectionIndex.Assignments;

        public override bool IsGhostPropertyDescriptor => WrappedObject is null;

        public override AbstractObject GhostCommonOwner => assign;

        /// <summary>
        /// Compares by reference against the wrapped row, so only this row is skipped.
        /// </summary>
        private bool IsNotTargetVariable(Assignment assignment) => assignment != WrappedObject;

        /// <summary>
        /// Without a position, the assignment's index in its parent's sequence is used.
        /// </summary>
        internal static AssignmentWrapperPropertyDescriptor CreateForVariable(
            Assignment assignment, int? position = null) =>
            new AssignmentWrapperPropertyDescriptor(assignment.Parent, assignment,
                Assignment.VariablePropertyDescriptor,
                position ?? assignment.GetIndexInParentSequence());

        internal static AssignmentWrapperPropertyDescriptor CreateForValue(
            Assignment assignment, int? position = null) =>
            new AssignmentWrapperPropertyDescriptor(assignment.Parent, assignment, Assignment.ValuePropertyDescriptor,
                position ?? assignment.GetIndexInParentSequence());
    }
}
