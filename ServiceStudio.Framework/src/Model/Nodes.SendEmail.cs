/*
 * Caches, once per type, the property descriptor list for the send email node. It reports the
 * elements-metadata model feature when a metadata child's kind calls for it, always reports the
 * node as watchable, and resolves the sent-email id type from the owning espace.
 * PropertyCollection puts inherited descriptors before SpecificPropertyCollection and then lets
 * CustomizePropertiesOrder rearrange them. The result is stored in static fields, so every
 * SendEmail instance gets the same list object. Inherited descriptors start empty here when
 * nothing has set them first.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;

using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;

using AbstractFlow              = ServiceStudio.Model.AbstractFlow;
using AbstractNode              = ServiceStudio.Model.AbstractNode;
using AbstractNodeKind          = ServiceStudio.Model.AbstractNodeKind;
using AbstractObject            = ServiceStudio.Model.AbstractObject;
using AbstractObjectKind        = ServiceStudio.Model.AbstractObjectKind;
using AbstractType              = ServiceStudio.Model.AbstractType;
using AbstractVariable          = ServiceStudio.Model.AbstractVariable;
using CustomEntityAttribute     = ServiceStudio.Model.CustomEntityAttribute;
using TextResources             = ServiceStudio.Model.TextResources;
using Threading                 = System.Threading;
#region Authored code

using System;

namespace ServiceStudio.Model
{
	/// <summary>
	/// The send email node.
	/// </summary>
    public static partial class Nodes
    {
        /// <summary>
        /// This Node class represents in Service Studio the 'Email Action' node in a Flow.
        /// This node sends an email message to an email recipient using an email template.
        /// </summary>
        public sealed partial class SendEmail : AbstractNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.Logic.Nodes.IActionNode,
            BridaNia.Model.Logic.Nodes.ISendEmailNode,
            ServiceStudio.Model.Interfaces.IReferedInScope,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IBreakpointable,
            ServiceStudio.Model.Interfaces.IWatchable,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IObjectWithCalculatedName,
            ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
            ServiceStudio.Model.Interfaces.IReferer
        {
            /// <summary>
            /// Shared by all SendEmail instances; if still null when PropertyCollection first runs,
            /// it becomes an empty list, so nothing inherited is added.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached combined list; built on the first read and then returned as the same instance
            /// on every later read, for every node.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Returns the properties of this object.
            /// </summary>
            protected override List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object lets only one thread build the list, so two first
                    // reads cannot both create and fill it; the lock is still taken on every later
                    // read.
                    lock (typeof(SendEmail))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited descriptors go in first and specific ones after, so
                            // CustomizePropertiesOrder sees that order before it rearranges.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Inner implementation of the @ref AddModelFeaturesUsages method.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                // The base usages are reported first, then the metadata check below may add one
                // more.
                base.InnerAddModelFeaturesUsages(addUsage);
                // True when at least one metadata child has a kind with no model feature or with a
                // feature other than ElementsMetadata; for example, two children whose kinds both
                // report ElementsMetadata add nothing, while one child whose kind has a null
                // feature adds the usage once. An empty Metadata adds nothing.
                if (Metadata.Where(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata).Any())
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

            /// <summary>
            /// The send email node can always be watched.
            /// </summary>
            public bool IsIndeedWatchable
            {
                // Constant, so it does not depend on the node's state or on the flow it is in.
                get { return true; }
            }

            /// <summary>
            /// Returns the type of the identifier of the sent email.
            /// </summary>
            private AbstractType GetEmailIdType(AbstractObject context)
            {
                // The result depends only on the espace that owns this node, looked up through the
                // SentEmailId constant signature, and not on the context argument.
                return ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.SentEmailId, OwnerESpace);
            }
        }
    }
}

#endregion
