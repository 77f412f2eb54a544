/*
 * Server exception handling flow kinds add a sealed icon to the exception handling base:
 * SystemEvent.ico, loaded once into a static field. They mark themselves as server-runtime
 * software units. Their default name is "OnException", matching the inherited documentation name,
 * and they return fixed property and general help ids. Subclasses cannot change the icon because
 * the override is sealed.
 */
#nullable enable

using BridaNia.MetaModel.Enumerations;


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractServerExceptionHandlingFlowKind : AbstractExceptionHandlingFlowKind
        {
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SystemEvent.ico");

            public sealed override Icon Icon
            {
                get { return _icon; }
            }

            public override RuntimeKind RuntimeKind
            {
                get
                {
                    return RuntimeKind.Server;
                }
            }

            public override string DefaultName
            {
                get
                {
                    return "OnException";
                }
            }

            public override int PropertyHelpId
            {
                get
                {
                    return 12002;
                }
            }

            public override int HelpId
            {
                get
                {
                    return 17126;
                }
            }

            public override bool IsSoftwareUnit
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
