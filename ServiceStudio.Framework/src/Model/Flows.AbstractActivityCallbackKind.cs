/*
 * Each concrete activity callback kind names itself as ConcreteKindType and gets one static
 * Instance, created through the new() constraint.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractActivityCallbackKind<ConcreteKindType> : Flows.AbstractActivityCallbackKind where ConcreteKindType : AbstractActivityCallbackKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
