/*
 * ListItem is a tutorial widget that reports its kind through a shared instance, exposes its
 * parent typed as a List, and passes itself to actions and visitors. Because the static type of
 * this is ListItem, each visitor call resolves to the ListItem overload.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets // ListItem
    {
        public sealed partial class ListItem : AbstractTutorialWidget, 
                                                 ServiceStudio.Model.Interfaces.IHtmlElementWidget,
                                                 ServiceStudio.Model.Interfaces.ITopLevelTutorialWidgetParent
        {
            public sealed override AbstractTutorialWidgetKind AbstractTutorialWidgetKind
            {
                get
                {
                    // The same Instance is returned on every call, so all ListItem widgets share
                    // one kind object.
                    return ServiceStudio.Model.AbstractTutorialWidgetKind<TutorialWidgets.ListItem.Kind>.Instance;
                }
            }
            /// <summary>
            /// The cast assumes the item's parent is always a List.
            /// </summary>
            public TutorialWidgets.List Parent
            {
                // If GetParent returns something other than a List, this cast throws
                // InvalidCastException.
                get { return (TutorialWidgets.List)this.GetParent(); }
            }
            /// <summary>
            /// Runs the action with this item's List parent.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Parent is evaluated before the call, so a failed cast stops the action from
                // running.
                action.Execute<TutorialWidgets.ListItem>(Parent, this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The visitor's result for this item is returned unchanged.
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        } // ListItem
    }
}
