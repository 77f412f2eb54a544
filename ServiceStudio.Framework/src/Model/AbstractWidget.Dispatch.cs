namespace ServiceStudio.Model
{
    // Widget visitor dispatch; each widget class overrides these with the overloads of its own type.
    public abstract partial class AbstractWidget
    {
        public virtual void Accept(WidgetVisitor visitor)
        {
            visitor.Visit((Interfaces.IWidget)this);
        }

        protected virtual VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter((Interfaces.IWidget)this);
        }

        protected virtual void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit((Interfaces.IWidget)this);
        }
    }
}
