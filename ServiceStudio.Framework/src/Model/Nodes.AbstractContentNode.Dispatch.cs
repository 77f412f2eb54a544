using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        // Widget visitor dispatch of the widget owner; each content node class overrides these with the overloads of its own type.
        public abstract partial class AbstractContentNode
        {
            protected virtual VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((IWidgetOwner)this);
            }

            protected virtual void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((IWidgetOwner)this);
            }
        }
    }
}
