/*
 * Process callback kinds get their singleton here: ConcreteKindType is the subclass itself, and
 * Instance is created via new().
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractProcessCallbackKind<ConcreteKindType> : Flows.AbstractProcessCallbackKind where ConcreteKindType : AbstractProcessCallbackKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
