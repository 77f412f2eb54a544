/*
 * Defines a model folder's kind descriptor and its companion types. Kind supplies tag and display
 * names, creates blank folders by key for loading and merge, restricts parents to ESpace, and
 * lists the folder's properties and its Metadata child collection. Two conversion classes map a
 * folder's kind to reference kinds. The private scope cache and entry classes back AsScopeEntry
 * and CreateTopLevelScopeEntriesCache.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.ObjectKeys;
using C5;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
    public sealed partial class ModelFolder 
    {
        public sealed class Kind : AbstractModelFolderKind<Kind>
        {
            public override string TagName
            {
                get { return "ModelFolder"; }
            }
            public override string DisplayName
            {
                get { return "Folder"; }
            }

            /// <summary>
            /// Loader and merge both build an empty folder from its key; fields are filled
            /// afterwards by LoadPropertyAttributes or by the merge methods.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ModelFolder(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ModelFolder(key);
            }

            /// <summary>
            /// Both conditions must hold: the base rules accept the parent kind, and that kind is
            /// exactly the ESpace kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            /// <summary>
            /// Uses the base result when it is not null; otherwise asks the referring object to
            /// resolve the original identifier through the importer.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                return base.CreateReferenceOnImport(args) ??
                    args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// After the base adds its data, the folder's own SetAdditionalData runs; the cast
            /// assumes self implements ITopLevelReferenceableElement and throws otherwise.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);

                var topLevelReferenceableElement = (ITopLevelReferenceableElement)self;
                topLevelReferenceableElement.SetAdditionalData(additionalDataSetter, forReference);
            }

            public override string DefaultName
            {
                get { return "Folder"; }
            }
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.ModelFolder; }
            }
            /// <summary>
            /// Lists Name, Description and ESpaceTreeFolder, then the five audit properties, each
            /// paired with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ESpaceTreeFolderPropertyDescriptor, ESpaceTreeFolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }
            /// <summary>
            /// A folder declares no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }
            /// <summary>
            /// Lists only Metadata, whereas the instance's ChildCollections also yields
            /// TextResources.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get { yield return MetadataCollectionMetadata; }
            }
        }

        public sealed class FromModelFolderToReferenceModelFolderConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromModelFolderToReferenceModelFolderConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return ModelFolder.Kind.Instance; }
            }
            public override AbstractObjectKind TargetKind
            {
                get { return ReferenceModelFolder.Kind.Instance; }
            }
        }

        /// <summary>
        /// The actual target is the generic Reference kind, while PerceivedTargetKind reports
        /// ReferenceModelFolder.
        /// </summary>
        public sealed class FromModelFolderToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromModelFolderToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return ModelFolder.Kind.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return Reference.Kind.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return ReferenceModelFolder.Kind.Instance; }
            }
        }

        /// <summary>
        /// Owner reinterprets the base owner field as a ModelFolder; AddEntries adds nothing beyond
        /// the base entries.
        /// </summary>
        private class ModelFolderScopeCache : AbstractModelFolderScopeCache
        {
            private new ModelFolder Owner
            {
                get { return (ModelFolder)owner; }
            }

            public ModelFolderScopeCache(ModelFolder owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ModelFolderScopeEntry : AbstractModelFolderScopeEntry
        {
            /// <summary>
            /// Reinterprets the base OwnerObject as a ModelFolder.
            /// </summary>
            private new ModelFolder Owner
            {
                get { return (ModelFolder)OwnerObject; }
            }

            public ModelFolderScopeEntry(ScopeEntry parent, AbstractObject context, ModelFolder owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}
