

/*
 * Sets the icon for the email screen kind and defines the scope cache and scope entry used for
 * email screens. The cache adds the inherited entries first and then registers each input
 * parameter as a scope entry, unless input-parameter entries are excluded.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Model.Interfaces;

    public static partial class Nodes
    {
        public sealed partial class EmailScreen : AbstractWebContentNode, IContentObject, IObjectWithWebStyleSheet, ITopLevelWebWidgetParent, IInputParametersProvider, IReferedByName, IObjectWithPreparation, IBreakpointable, IObjectWithExtendedProperties, IObjectWithDescription, BridaNia.Model.UI.Web.IWebEmail
        {
            public new sealed partial class Kind : AbstractWebContentNodeKind<Kind>
            {
                /// <summary>
                /// Runs once before Kind is first used, loading its icon from an image path.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/EmailScreen.ico");
                }
            }
            private class EmailScreenScopeCache : AbstractWebContentNode.AbstractWebContentNodeScopeCache
            {

                public EmailScreenScopeCache(EmailScreen owner) : base((EmailScreen)owner)
                {
                }

                /// <summary>
                /// Casts the base's stored owner back; the constructor only accepts an EmailScreen.
                /// </summary>
                private EmailScreen Owner
                {
                    get { return (EmailScreen)this.owner; }
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                    // Checking against the collection's metadata skips every input parameter at
                    // once rather than one by one.
                    if (!(this.AvoidEntry(EmailScreen.InputParametersCollectionMetadata)))
                    {
                        this.Owner.InputParameters.Apply(this.AddInputParameter);
                    }
                }

                /// <summary>
                /// Called by Apply for each input parameter, adding it through its IReferedInScope
                /// view.
                /// </summary>
                void AddInputParameter(Variables.ConstantDBInputParameter obj)
                {
                    this.Add(((IReferedInScope)(obj)));
                }
            }

            private class EmailScreenScopeEntry : AbstractWebContentNode.AbstractWebContentNodeScopeEntry
            {
                public EmailScreenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, EmailScreen owner) : base(parent, context, (EmailScreen)owner)
                {
                }

                private EmailScreen Owner
                {
                    get { return (EmailScreen)this.OwnerObject; }
                }
            }
        }
    }
}
