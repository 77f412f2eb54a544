/*
 * User action kinds carry the presentation and documentation settings of user-defined actions.
 * These are one sealed icon, Action.ico, loaded once into a static field; the "Logic" eSpace tree
 * tab; "Action" as both default and documentation name; and fixed property and general help ids.
 * They are software units, count their referers and enable the documentation summary. Because Icon
 * is sealed, subclasses can change only the other settings.
 */
#nullable enable


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractUserActionKind : AbstractStandaloneActionFlowKind
        {
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

            public sealed override Icon Icon
            {
                get { return _icon; }
            }

            public override string? ESpaceTreeTab
            {
                get
                {
                    return "Logic";
                }
            }

            public override string DefaultName
            {
                get
                {
                    return "Action";
                }
            }

            public override int PropertyHelpId
            {
                get
                {
                    return 17059;
                }
            }

            public override int HelpId
            {
                get
                {
                    return 17098;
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
                    return "Action";
                }
            }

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
        }
    }
}
