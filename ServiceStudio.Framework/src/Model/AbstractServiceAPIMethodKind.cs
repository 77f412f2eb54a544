/*
 * Describes the service action kind as a set of fixed property values. These cover a shared icon,
 * its place in the module tree, its default and documentation names, and flags that make it a
 * compilation unit, a software unit and a top-level scope entry. No value depends on instance
 * state. Every service action kind therefore reports the same values, unless a derived kind
 * overrides one of the members that are not sealed.
 */
#nullable enable


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractServiceAPIMethodKind : AbstractStandaloneActionFlowKind
        {
            /// <summary>
            /// Service actions appear under "Service Actions" in the Logic tab. Each is a
            /// compilation unit and a top-level scope entry.
            /// </summary>
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ServiceAPIMethod.ico");

            /// <summary>
            /// Sealed, so derived kinds cannot replace the icon loaded once into the static field.
            /// </summary>
            public sealed override Icon Icon
            {
                get { return _icon; }
            }

            /// <summary>
            /// This folder is protected while the tab below is public, so only the tab can be read
            /// from outside the kind hierarchy.
            /// </summary>
            protected override string? ESpaceTreeFolder
            {
                get
                {
                    return "Service Actions";
                }
            }

            public override string? ESpaceTreeTab
            {
                get
                {
                    return "Logic";
                }
            }

            public override bool IsCompilationUnit
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// DefaultName and DocName return the same string but are separate overrides, so
            /// changing one does not change the other.
            /// </summary>
            public override string DefaultName
            {
                get
                {
                    return "ServiceAction";
                }
            }

            /// <summary>
            /// Both help ids are 0 for service actions.
            /// </summary>
            public override int PropertyHelpId
            {
                get
                {
                    return 0;
                }
            }

            public override int HelpId
            {
                get
                {
                    return 0;
                }
            }

            public override bool IsSoftwareUnit
            {
                get
                {
                    return true;
                }
            }

            public override string DocName
            {
                get
                {
                    return "ServiceAction";
                }
            }

            /// <summary>
            /// Referers to service actions are counted, and the actions are included in the
            /// documentation summary.
            /// </summary>
            public override bool CountReferers
            {
                get
                {
                    return true;
                }
            }

            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }

            public override bool IsTopLevelScopeEntry
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
