/*
 * Defines the kind for system server actions. It uses the system event icon, allows these actions
 * only directly under the module, and files them in the Server Actions folder of the module tree.
 */
#nullable enable


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractSystemServerActionKind : AbstractSystemActionKind
        {
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SystemEvent.ico");

            /// <summary>
            /// Allowed only directly under the module (ESpace) kind, and only after the base checks
            /// pass.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return
                    base.BaseIsAllowedInKind(parentKind) &&
                    (parentKind == ESpace.Kind.Instance);
            }

            /// <summary>
            /// Sealed, so every derived system server kind shares the icon loaded once into the
            /// static field.
            /// </summary>
            public sealed override Icon Icon
            {
                get { return _icon; }
            }

            protected override string? ESpaceTreeFolder
            {
                get
                {
                    return "Server Actions";
                }
            }
        }
    }
}
