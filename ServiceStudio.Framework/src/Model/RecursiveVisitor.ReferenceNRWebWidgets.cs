/*
 * Routes each visitor hook for reference web widgets to the hook of the widget's base type, so one
 * override of a general hook covers every more specific kind that does not override its own. Every
 * method casts its argument and calls the overload chosen at compile time for that static type,
 * climbing the type hierarchy one step per call. For example, entering a
 * WebWidgets.ReferenceEmailWebBlockInstance goes to AbstractReferenceWebBlockInstance, then to
 * WebWidgets.AbstractReferenceTopLevelWidget. OnEnter passes back the VisitorResult of the hook it
 * forwards to, while OnExit returns nothing.
 */
using System.Diagnostics;
using ServiceStudio.Model;

namespace ServiceStudio.Model
{
    public abstract partial class RecursiveVisitor
    {
        /// <summary>
        /// The attribute makes the debugger step over this forwarding hook and treat it as non-user
        /// code.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferencePlaceholder obj)
        {
            // The cast picks the overload: calling OnExit(obj) without it would choose this same
            // method again and recurse forever.
            OnExit((WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// Placeholder arguments go straight to AbstractReferenceServerWebWidget and skip the
        /// top-level widget hooks, so an override of WebWidgets.AbstractReferenceTopLevelWidget
        /// never sees them.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.ReferencePlaceholderArgument obj)
        {
            return OnEnter((AbstractReferenceServerWebWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferencePlaceholderArgument obj)
        {
            OnExit((AbstractReferenceServerWebWidget)obj);
        }

        /// <summary>
        /// Email and plain block instances both climb through this hook, so an override here covers
        /// both kinds before they reach the top-level widget hooks.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.AbstractReferenceWebBlockInstance obj)
        {
            return OnEnter((WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.AbstractReferenceWebBlockInstance obj)
        {
            OnExit((WebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// Goes to the shared block instance hook, not straight to the top-level one, so an
        /// override of AbstractReferenceWebBlockInstance also runs for email blocks.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.ReferenceEmailWebBlockInstance obj)
        {
            return OnEnter((WebWidgets.AbstractReferenceWebBlockInstance)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferenceEmailWebBlockInstance obj)
        {
            OnExit((WebWidgets.AbstractReferenceWebBlockInstance)obj);
        }

        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.ReferenceWebBlockInstance obj)
        {
            return OnEnter((WebWidgets.AbstractReferenceWebBlockInstance)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferenceWebBlockInstance obj)
        {
            OnExit((WebWidgets.AbstractReferenceWebBlockInstance)obj);
        }

        /// <summary>
        /// Tables forward to AbstractReferenceTable, keeping table handling apart from the block
        /// instance chain above.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.ReferenceTable obj)
        {
            return OnEnter((WebWidgets.AbstractReferenceTable)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferenceTable obj)
        {
            OnExit((WebWidgets.AbstractReferenceTable)obj);
        }

        /// <summary>
        /// Table rows climb to the general row hook AbstractReferenceRow.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.ReferenceTableRow obj)
        {
            return OnEnter((WebWidgets.AbstractReferenceRow)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferenceTableRow obj)
        {
            OnExit((WebWidgets.AbstractReferenceRow)obj);
        }

        /// <summary>
        /// Cells forward to the base type that carries column and row span, so span handling can
        /// live in a single override.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(WebWidgets.ReferenceTableCell obj)
        {
            return OnEnter((WebWidgets.AbstractReferenceCellWithColumnAndRowSpan)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(WebWidgets.ReferenceTableCell obj)
        {
            OnExit((WebWidgets.AbstractReferenceCellWithColumnAndRowSpan)obj);
        }

        /// <summary>
        /// This top-level widget type is the NRWebWidgets one; it shares its simple name with the
        /// WebWidgets type, so the namespace qualifier decides which chain a call climbs.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.AbstractReferenceTopLevelWidget obj)
        {
            return OnEnter((AbstractReferenceNRWebWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.AbstractReferenceTopLevelWidget obj)
        {
            OnExit((AbstractReferenceNRWebWidget)obj);
        }

        /// <summary>
        /// Custom placeholder widgets skip the NR top-level hook and go straight to
        /// AbstractReferenceNRWebWidget.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferenceCustomPlaceholderWidget obj)
        {
            return OnEnter((AbstractReferenceNRWebWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferenceCustomPlaceholderWidget obj)
        {
            OnExit((AbstractReferenceNRWebWidget)obj);
        }

        /// <summary>
        /// NR placeholders climb through the NR top-level hook, unlike the custom placeholder
        /// widget above.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferencePlaceholder obj)
        {
            return OnEnter((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferencePlaceholder obj)
        {
            OnExit((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// Like its WebWidgets counterpart, the NR placeholder argument skips the top-level hook
        /// and forwards to the NR widget base.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferencePlaceholderArgument obj)
        {
            return OnEnter((AbstractReferenceNRWebWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferencePlaceholderArgument obj)
        {
            OnExit((AbstractReferenceNRWebWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferenceCustomWidget obj)
        {
            return OnEnter((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferenceCustomWidget obj)
        {
            OnExit((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferenceText obj)
        {
            return OnEnter((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferenceText obj)
        {
            OnExit((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// NR block instances have no shared block hook and go straight to the NR top-level widget
        /// hook.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferenceWebBlockInstance obj)
        {
            return OnEnter((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferenceWebBlockInstance obj)
        {
            OnExit((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// An If widget is handled as a top-level widget, while its branches below are not.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferenceIf obj)
        {
            return OnEnter((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferenceIf obj)
        {
            OnExit((NRWebWidgets.AbstractReferenceTopLevelWidget)obj);
        }

        /// <summary>
        /// Branches forward straight to AbstractReferenceNRWebWidget, so a top-level override sees
        /// the If but not its branches.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual VisitorResult OnEnter(NRWebWidgets.ReferenceIfBranch obj)
        {
            return OnEnter((AbstractReferenceNRWebWidget)obj);
        }

        /// <summary>
        /// Exit mirrors enter here, so a pair of overrides on the NR widget base sees both sides of
        /// each branch.
        /// </summary>
        [DebuggerNonUserCode()]
        public virtual void OnExit(NRWebWidgets.ReferenceIfBranch obj)
        {
            OnExit((AbstractReferenceNRWebWidget)obj);
        }
    }
}
