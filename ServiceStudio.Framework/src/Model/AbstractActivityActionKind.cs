/*
 * Activity action kinds share one icon: Action.ico is loaded once into a static field and returned
 * by a sealed override.
 */
#nullable enable


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractActivityActionKind : AbstractStandaloneActionFlowKind
        {
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

            public sealed override Icon Icon
            {
                get { return _icon; }
            }
        }
    }
}
