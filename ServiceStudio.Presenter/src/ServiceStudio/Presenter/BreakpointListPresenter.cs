/*
 * Shows the debugger's breakpoints as a read-only list. Each entry is labelled and tooltipped with
 * its target object's full path, shows that object's icon, and is bold while the breakpoint is
 * enabled. A refresh fetches the breakpoints from DebuggerManager, adds them, orders them by the
 * object each one resolves to, and then runs the base refresh. Ids are resolved through the
 * Aggregator each time, and selection changes are forwarded as command-target changes.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Common;

namespace ServiceStudio.Presenter {
    public class BreakpointListPresenter : AbstractListEditorPresenter<ExtendedBreakpointId>, IBreakpointListPresenter {

        private TextSelection textSelection;
        private const string DebuggerPaneName = "Debugger Pane";
        private const string BreakpointsLabel = "Breakpoints";
        private const string ListItemArea = "List Item";

        /// <summary>
        /// Create a new BreakpointList presenter.
        /// </summary>
        /// <param name="id">Unique identification for the presenter.</param>
        /// <param name="parentPresenter">Parent of the presenter.</param>
        /// <param name="view">View to be used by the presenter.</param>
        public BreakpointListPresenter(string id, IPresenter parentPresenter, IListView view)
            : base(id, parentPresenter, MergeContext.None, view) {
            this.SetupView();
            view.DesignMode = ListDesignMode.ReadOnly;
        }

        public override InteractionType ContextMenuInteractionType { get { return InteractionType.BreakpointListContextMenu; } }
        public override TextSelection TextSelection {
            get {
                return this.textSelection;
            }
            set {
                this.textSelection = value;
            }
        }

        public override ICommandTarget CommandTarget {
            get {
                // The command target is the object of the one selected breakpoint, or null when
                // nothing is selected.
                return this.SelectedItems.Select(si => si.Object).SingleOrDefault();
            }
        }

        protected override TelemetryInfoLegacy TelemetryData {
            get {
                TelemetryInfoLegacy telemetryData = default(TelemetryInfoLegacy);
                telemetryData.area = DebuggerPaneName;
                telemetryData.label = BreakpointsLabel;
                telemetryData.type = global::StringResources.LookupString(18552);
                return telemetryData;
            }
        }

        protected override TelemetryInfoLegacy TelemetryDataForListItem {
            get {
                // List items leave the label at its default and report the pane name as their
                // type.
                TelemetryInfoLegacy telemetryData = default(TelemetryInfoLegacy);
                telemetryData.area = ListItemArea;
                telemetryData.type = DebuggerPaneName;
                return telemetryData;
            }
        }

        protected override void InnerRefreshView() {
            // Add Breakpoints to List
            IEnumerable<ExtendedBreakpointId> breakpoints = DebuggerManager.GetBreakpoints(Aggregator);
            this.AddItems(breakpoints);
            // Ids that no longer resolve give null keys, which the default comparer sorts before
            // all others.
            SetOrderTo(Objects.OrderBy(id => id.TryGetObject(Aggregator)));
            base.InnerRefreshView();
        }

        protected override bool ItemIsValid(ExtendedBreakpointId breakpointId) {
            var breakpointable = breakpointId.TryGetObject(Aggregator) as IBreakpointable;
            // All three checks are needed: the id may no longer resolve, the object may not be
            // breakpointable or not be loaded, or its breakpoint may have been removed.
            return breakpointable != null && breakpointable.AsAbstractObject.IsLoaded && DebuggerManager.HasBreakpoint(breakpointable);
        }

        protected override string GetDisplayName(ExtendedBreakpointId breakpointId) {
            return breakpointId.TryGetObject(this.Aggregator).FullPath(true);
        }

        protected override string GetToolTip(ExtendedBreakpointId breakpointId) {
            return GetDisplayName(breakpointId);
        }

        protected override Icon GetIcon(ExtendedBreakpointId breakpointId) {
            return breakpointId.TryGetObject(this.Aggregator).Icon;
        }

        protected override bool IsBold(ExtendedBreakpointId obj) {
            return !DebuggerManager.BreakpointIsDisabled(obj);
        }

        protected override void OnSelectionChanged() {
            base.OnSelectionChanged();
            // Raised after the base handling, so listeners read a CommandTarget that already
            // reflects the new selection.
            this.OnCommandTargetChanged();
        }

        protected override long GetGeneration(ExtendedBreakpointId breakpointId) {
            AbstractObject abstractObject = TryGetObject(breakpointId);
            // -1 marks an id whose object no longer resolves, so such ids still report a
            // generation instead of failing.
            if (abstractObject == null) return -1;
            return abstractObject.GetGenerationOfHighestAncestorExceptForESpace();
        }

        private AbstractObject TryGetObject(ExtendedBreakpointId id) {
            return id.TryGetObject(Aggregator);
        }
    }
}
