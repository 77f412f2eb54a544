using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        ///   A Service API Method
        /// </summary>
        public sealed partial class ServiceAPIMethod : AbstractServiceAPIMethod
        {

            /// <summary>
            ///   Class that describes a ServiceAPIMethod kind.
            /// </summary>
            public new sealed partial class Kind : AbstractServiceAPIMethodKind<ServiceAPIMethod.Kind>
            {
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Besides the base placement rules, a ServiceAPIMethod may be placed only
                    // directly under an ESpace, never under any other parent kind.
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind == ESpace.Kind.Instance);
                }

                public override AbstractObject CreateReferenceOnImport(ServiceStudio.Import.CreateReferenceOnImportArgs args)
                {
                    // The base lookup is tried first; only when it yields null is the reference
                    // resolved as a top-level reference or reference element from the referer and
                    // the identifier it originally pointed at.
                    return base.CreateReferenceOnImport(args) ?? ServiceStudio.Import.ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                protected override void SetAdditionalData(AbstractObject self, Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);

                    // The base data is set first, then the top-level referenceable data; the cast
                    // assumes every instance of this kind implements ITopLevelReferenceableElement
                    // and throws InvalidCastException otherwise.
                    ServiceStudio.Import.ImportExtensions.SetAdditionalData((ITopLevelReferenceableElement)self, additionalDataSetter, forReference);
                }

                /// <inheritdoc/>
                public override RuntimeKind RuntimeKind
                {
                    // Service API methods run on the server.
                    get { return RuntimeKind.Server; }
                }

                /// <inheritdoc/>
                public override int HelpId
                {
                    get { return 30180; }
                }

                /// <inheritdoc/>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.ServiceFlow; }
                }

                /// <inheritdoc/>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Pairs are yielded lazily in this order, so each enumeration rebuilds the
                        // sequence; reordering the yields changes the order in which properties
                        // are listed.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                    }
                }

                /// <inheritdoc/>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This kind exposes no runtime properties; callers get an empty sequence,
                        // never null.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <inheritdoc/>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Both the nodes shown in the eSpace tree and those kept out of it are
                        // listed, so every flow node belongs to exactly one of these two
                        // collections.
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return OutputParametersCollectionMetadata;
                    }
                }
            }

            /// <summary>
            ///   Performs model conversions from Service API Methods to Reference Service API Methods.
            /// </summary>
            public sealed class FromServiceAPIMethodToReferenceServiceAPIMethodConversion
                : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromServiceAPIMethodToReferenceServiceAPIMethodConversion>
            {
                /// <inheritdoc/>
                public override AbstractObjectKind SourceKind
                {
                    // The source is the Instance of the generic base kind closed over
                    // ServiceAPIMethod.Kind, so conversions apply to objects of this kind and
                    // target ReferenceServiceAPIMethod.
                    get { return AbstractServiceAPIMethodKind<ServiceAPIMethod.Kind>.Instance; }
                }

                /// <inheritdoc/>
                public override AbstractObjectKind TargetKind
                {
                    get { return ReferenceServiceAPIMethod.Kind.Instance; }
                }
            }

            private class ServiceAPIMethodScopeCache : AbstractServiceAPIMethodScopeCache
            {
                private ServiceAPIMethod Owner
                {
                    // Casting back is valid because the constructor only accepts a
                    // ServiceAPIMethod as owner.
                    get { return (ServiceAPIMethod)owner; }
                }

                public ServiceAPIMethodScopeCache(ServiceAPIMethod owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // No entries beyond those of the base cache are added for this kind.
                    base.AddEntries();
                }
            }

            private class ServiceAPIMethodScopeEntry : AbstractServiceAPIMethodScopeEntry
            {
                private ServiceAPIMethod Owner
                {
                    // Casting back is valid because the constructor only accepts a
                    // ServiceAPIMethod as owner.
                    get { return (ServiceAPIMethod)OwnerObject; }
                }

                public ServiceAPIMethodScopeEntry(ScopeEntry parent, AbstractObject context, ServiceAPIMethod owner) : base(parent, context, owner)
                {
                }            
            }
        }
    }        
}
