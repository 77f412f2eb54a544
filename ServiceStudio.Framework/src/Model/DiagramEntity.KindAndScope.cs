using System.Diagnostics.CodeAnalysis;

#region System
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.Model.Logic; 
#endregion

#region ServiceStudio
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Scope;
#endregion
namespace ServiceStudio.Model
{
    partial class Nodes
    {
        // this node represents the Dr Information Inspector node
        public sealed partial class DiagramEntity : AbstractNode, ISyntheticObject
        {
            /// <summary>
            /// A diagram entity stands for an entity (its ConcreteObject), never for an input
            /// parameter: it has none, and none can be given to it.
            /// </summary>
            ServiceStudio.Model.Interfaces.IInputParameter ISyntheticObject.ConcreteInputParameter
            {
                get { return null; }
                set { throw new NotSupportedException("A diagram entity stands for an entity, not for an input parameter."); }
            }

            /// <summary>
			/// Get the definition of the node kind that corresponds to this type of flow.
			/// </summary>
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                private static readonly Icon _icon;
                /// <summary>
                /// Specifies the TagName of this instance.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "Nodes.DiagramEntity";
                    }
                }

                /// <summary>
                /// Specifies the displayed name of the this instance of <see cref="ObjectKind"/>.
                /// </summary>
                public override string DisplayName
                {
                    get
                    {
                        return "Entity";
                    }
                }

                /// <summary>
                /// Icon to be displayed in discover
                /// </summary>
                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Ignores if documention includes this ObjectKind
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        // Entities on a diagram are left out of generated documentation even
                        // though DocName is still set.
                        return true;
                    }
                }

                /// <summary>
                /// Creates a new instance of this entity.
                /// </summary>
                /// <param name="key">A key to be associated to the new instance.</param>
                /// <returns>Returns an instance of <see cref="DiagramEntity"/>.</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new DiagramEntity(key);
                }

                /// <summary>
                /// Creates a new instance on git merge logic
                /// </summary>
                /// <param name="key">A key to be associated to the new instance.</param>
                /// <returns>Returns an instance of <see cref="DiagramEntity"/>.</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new DiagramEntity(key);
                }

                /// <summary>
                /// Specifies if <see cref="ObjectKind"/> is allowed under the provided <paramref name="parentKind"/>.
                /// </summary>
                /// <param name="parentKind">Specifies the parent Kind.</param>
                /// <returns>Returns true if it is a valid child of the specified parent Kind or false, otherwise.</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // A diagram entity may only sit inside an entity diagram; the base rule must
                    // also pass, so both checks are needed and neither alone admits a parent.
                    return this.BaseIsAllowedInKind(parentKind) && (parentKind == Flows.EntityDiagram.Kind.Instance);
                }

                /// <summary>
                /// Specifies if objects of <see cref="Links.Link"/> <see cref="ObjectKind"/> are allowed as children of objects of this <see cref="ObjectKind"/>.
                /// </summary>
                public override int AllowedNonCommentInLinks
                {
                    get
                    {
                        // Returns the same negative sentinel as AllowedOutLinks; the value is read
                        // by the base kind and is not a count of links.
                        return -2;
                    }
                }

                /// <summary>
                /// Specifies if objects of <see cref="Links.Link"/> <see cref="ObjectKind"/> are allowed as child of objects of this <see cref="ObjectKind"/>.
                /// </summary>
                public override int AllowedOutLinks
                {
                    get
                    {
                        return -2;
                    }
                }

                /// <summary>
                /// Cached value of <see cref="ObjectKind.KindIsShownInTools"/>.
                /// </summary>
                public override bool KindIsShownInTools { get { return false; } }

                /// <summary>
                /// Specifies the name of the documentation element of this <see cref="AbstractNodeKind"/>
                /// </summary>
                public override string DocName
                {
                    get
                    {
                        return "EntityInDiagram";
                    }
                }

                /// <summary>
                /// Specifies if this <see cref="AbstractObjectKind"/> counts in the list of referers.
                /// </summary>
                public override bool CountAsReferer
                {
                    get
                    {
                        // Placing an entity on a diagram does not make the diagram show up as one
                        // of that entity's referers.
                        return false;
                    }
                }

                /// <summary>
                /// Specifies the software unit class of this kind.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.EntityDiagram;
                    }
                }

                /// <summary>
                /// Specifies the existing properties of an instance of this <see cref="AbstractObjectKind"/>.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // X
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        // Y
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        // IsDisabled
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        // Entity
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EntityPropertyDescriptor, EntityPropertyMetadata);
                    }
                }

                /// <summary>
                /// Sets the Properties that are available for this <see cref="ObjectKind"/> from the Forge Runtime side.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // No properties are exposed on the runtime side, so the sequence is empty
                        // rather than null.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Returns the children collections of this kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Children lists links before metadata, while CollectionsMetadata lists
                        // metadata before links; the two orders are independent.
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new DiagramEntity(parent);
                }

                static Kind()
                {
                    // The icon is loaded once when the kind type is first used and shared by every
                    // instance.
                    _icon = "ServiceStudio.Framework/Images/Entity.ico".ToIcon();
                }
            }

            // Declarations the generated members in Nodes.DiagramEntity.cs initialise and use.
            private AbstractEntity _entity;
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            public static readonly PropertyMetadata EntityPropertyMetadata;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            public static readonly ModelObjectPropertyDescriptor<Nodes.DiagramEntity, AbstractEntity> EntityPropertyDescriptor;

            private class DiagramEntityScopeCache : AbstractNodeScopeCache
            {
                private DiagramEntity Owner
                {
                    get
                    {
                        return (DiagramEntity)owner;
                    }
                }

                public DiagramEntityScopeCache(DiagramEntity owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds no scope entries of its own beyond those of the base node.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class DiagramEntityScopeEntry : AbstractNodeScopeEntry
            {
                private DiagramEntity Owner
                {
                    get
                    {
                        return (DiagramEntity)OwnerObject;
                    }
                }

                public DiagramEntityScopeEntry(ScopeEntry parent, AbstractObject context, DiagramEntity owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
