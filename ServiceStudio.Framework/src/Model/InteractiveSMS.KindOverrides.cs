using static global::ServiceStudio.Model.HtmlModel.HtmlModelConstants;
namespace ServiceStudio.Model
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.ServiceStudio.ShortcutKeys;
    using BridaNia.RuntimeCommon;
    using Newtonsoft.Json;

    using ServiceStudio.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Properties;
    using ServiceStudio.WeakReferences;
    

    using ServiceStudio.Undo;

    static partial class Nodes
    {
        /// <summary>
        /// SMS: Interactive SMS
        /// </summary>
        public sealed partial class InteractiveSMS :
            AbstractNonQueueSMSContentNode,
            IServerScreenFlowNodeWithLabeledNavigationLinks
        {
            #region Kind

            /// <summary>
            /// Kind of an Interactive SMS
            /// </summary>
            public sealed partial class Kind :
                AbstractNonQueueSMSContentNodeKind<Kind>
            {
                private static readonly Icon _icon;
                /// <summary>
                /// Default Tag used in Serialization, etc
                /// </summary>
                public override string TagName { get { return "Nodes.InteractiveSMS"; } }

                /// <summary>
                /// Default Display name in Service Studio
                /// </summary>
                public override string DisplayName { get { return "Interactive SMS"; } }

                /// <summary>
                /// Icon file
                /// </summary>
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// Allocates an InteractiveSMS with a certain key.
                /// Used when loading from file.
                /// </summary>
                /// <param name="key">Object's new key</param>
                /// <returns>Allocated object</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loaded objects keep the key from the file.
                    return new InteractiveSMS(key);
                }

                /// <summary>
                /// Allocates an InteractiveSMS with a certain key.
                /// Used when merging.
                /// </summary>
                /// <param name="key">Object's new key</param>
                /// <returns>Allocated object</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Merged objects take the key they are given by the merge.
                    return new InteractiveSMS(key);
                }

                /// <summary>
                /// Allocates an InteractiveSMS in a parent.
                /// </summary>
                /// <param name="parent">Parent of the new node</param>
                /// <returns>Allocated node</returns>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // Created without a key; the second argument is passed as null.
                    return new InteractiveSMS(parent, null);
                }

                /// <summary>
                /// Allowed non comment input links for this node
                /// </summary>
                public override int AllowedNonCommentInLinks
                {
                    // Zero means no non-comment link can end at this node.
                    get
                    {
                        return 0;
                    }
                }

                /// <summary>
                /// Help topic identifier for this node kind.
                /// </summary>
                public override int HelpId
                {
                    get
                    {
                        return 5005;
                    }
                }

                /// <summary>
                /// Marks this node as a software unit; SoftwareUnitClass below gives its class.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// No scripting metadata is generated for this node kind.
                /// </summary>
                public override bool GenerateScriptingMetadata
                {
                    get
                    {
                        return false;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        // Name under which this node kind is documented.
                        return "InteractiveSMS";
                    }
                }

                public override bool DocSummary
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Must match the software unit class for Interactive SMS, since IsSoftwareUnit is
                /// true.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.InteractiveSMS;
                    }
                }
            }

            #endregion
        }
    }
}
