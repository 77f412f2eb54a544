/*
 * Converts web reference structures into reference structures or into references, and defines the
 * kind that creates, places and describes web reference structures. The structure-to-structure
 * conversion runs the shared top-level conversion first and then places the source's original
 * description in front of the target's description. The second conversion produces a Reference but
 * reports a reference structure as the kind it appears to be. The Kind singleton creates instances
 * from an object key on load and on merge. It accepts them only under a web reference and lists
 * their properties and child collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public sealed partial class WebReferenceStructure
    {
        /// <summary>
        /// Converter for conversion from <see cref="Model.WebReferenceStructure"/> to <see cref="Model.ReferenceStructure"/>.
        /// This class is part of a new, faster conversion engine, which does not require
        /// complete object loading (references normally only have part of the properties
        /// loaded).
        /// </summary>
        public sealed class FromWebReferenceStructureToReferenceStructureConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWebReferenceStructureToReferenceStructureConversion>
        {
            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectConversion.SourceKind"/>.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            public override AbstractObjectKind SourceKind
            {
                // This pair is what identifies the conversion: its input is an object of the web
                // reference structure kind.
                get { return WebReferenceStructure.Kind.Instance; }
            }

            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectConversion.TargetKind"/>.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            public override AbstractObjectKind TargetKind
            {
                // The output is a reference structure, which is why Convert below can cast the
                // converted object to ReferenceStructure.
                get { return ReferenceStructure.Kind.Instance; }
            }
            /// <summary>
            /// The order matters here: the base conversion fills the target first, and the
            /// description is adjusted afterwards so the base step cannot overwrite the merged
            /// text.
            /// </summary>
            public override void Convert(AbstractObject obj, ServiceStudio.Import.IObjectConverter converter, Func<string, ServiceStudio.Import.IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
            {
                base.Convert(obj, converter, sourceAdditionalData, warnings);
                // The original description comes from the converter's source data rather than from
                // obj, because the target kind has no such property of its own.
                string wsdlDescription = converter.GetString(WebReferenceStructure.OriginalDescriptionPropertyMetadata);
                // When the source has no original description, the target's description is left
                // exactly as the base conversion set it.
                if (!wsdlDescription.IsEmpty())
                {
                    ReferenceStructure structure = (ReferenceStructure)obj;
                    // An empty target description takes the original description alone, so no line
                    // break is left dangling at its end.
                    if (structure.Description.IsEmpty())
                    {                        
                        structure.Description = wsdlDescription;                        
                    }
                    else
                    {                        
                        // The original description goes first. For example, "Customer record" with
                        // an existing "Used by orders" becomes "Customer record",
                        // Environment.NewLine, "Used by orders".
                        structure.Description = wsdlDescription + Environment.NewLine +  structure.Description;
                    }                    
                }

            }
        }

        /// <summary>
        /// Converter for conversion from <see cref="Model.WebReferenceStructure"/> to <see cref="Model.Reference"/>.
        /// This kind is a "virtual" kind, because it's used for migration/backup purposes only,
        /// and will not be visible in normal Service Studio usage.
        /// This class is part of a new, faster conversion engine, which does not require
        /// complete object loading (references normally only have part of the properties
        /// loaded).
        /// </summary>
        public sealed class FromWebReferenceStructureToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromWebReferenceStructureToReferenceConversion>
        {
            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectConversion.SourceKind"/>.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            public override AbstractObjectKind SourceKind
            {
                // Matches the same source kind as the structure conversion above; the two
                // conversions differ only in what they produce.
                get { return WebReferenceStructure.Kind.Instance; }
            }

            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectConversion.TargetKind"/>.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            public override AbstractObjectKind TargetKind
            {
                // The object this conversion actually builds is a plain Reference.
                get { return Reference.Kind.Instance; }
            }

            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectConversion.PerceivedTargetKind"/>.
            /// </summary>
            public override AbstractObjectKind PerceivedTargetKind
            {
                // Callers asking what kind the result stands for see ReferenceStructure, even
                // though TargetKind says Reference.
                get { return ReferenceStructure.Kind.Instance; }
            }
        }

        /// <summary>
        /// The kind of <see cref="WebReferenceStructure"/>.
        /// </summary>
        public sealed class Kind : AbstractReferenceableStructureKind<Kind>
        {
            /// <summary>
            /// The tag identifies this kind by text; DisplayName below is the shorter label shown
            /// for it.
            /// </summary>
            public override string TagName
            {
                get { return "WebReferenceStructure"; }
            }
            public override string DisplayName { get { return "Structure"; } }

            /// <summary>
            /// Loaded instances start from their key alone, through the private key constructor;
            /// their properties are filled in afterwards by LoadPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new WebReferenceStructure(key);
            }

            /// <summary>
            /// Merge builds an empty shell in the same way, and MergeRegularProperties then copies
            /// values onto it.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new WebReferenceStructure(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both conditions must hold. A parent kind accepted by the base rule is still
                // rejected unless it is exactly the WebReference kind, which is what lets
                // WebReferenceStructure.Parent cast its parent without a check.
                return BaseIsAllowedInKind(parentKind) && parentKind == WebReference.Kind.Instance;
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base result is used when it is not null. Otherwise the referer resolves the
                // reference itself from the originally referred identifier, with the importer's
                // help.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// The base data is set first. The object is then cast to ITopLevelReferenceableElement
            /// to add its own data, so every instance of this kind must implement that interface.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override int PropertyHelpId
            {
                get { return 30102; }
            }

            public override int HelpId
            {
                get { return 17095; }
            }

            public override bool DocSummary
            {
                get { return true; }
            }

#pragma warning disable 0659
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.MMSinglePage;
                }
            }
#pragma warning restore 0659
            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectKind.PropertyDescriptors"/>.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                // Pairs are produced lazily, so each enumeration creates them again. Shared
                // identity and description properties come first, then the ones specific to web
                // reference structures. Description uses the default metadata of
                // AbstractNamedRecord.
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructure.FolderPropertyDescriptor, AbstractStructure.FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.CreatedByPropertyDescriptor, AbstractReferenceableStructure.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastModifiedByPropertyDescriptor, AbstractReferenceableStructure.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastModifiedDatePropertyDescriptor, AbstractReferenceableStructure.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastMergedByPropertyDescriptor, AbstractReferenceableStructure.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastMergedDatePropertyDescriptor, AbstractReferenceableStructure.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.PublicPropertyDescriptor, AbstractReferenceableStructure.PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebReferenceStructure.NamePropertyDescriptor, WebReferenceStructure.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebReferenceStructure.OriginalNamePropertyDescriptor, WebReferenceStructure.OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebReferenceStructure.OriginalWSDLNamePropertyDescriptor, WebReferenceStructure.OriginalWSDLNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebReferenceStructure.OriginalNamespacePropertyDescriptor, WebReferenceStructure.OriginalNamespacePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebReferenceStructure.OriginalDescriptionPropertyDescriptor, WebReferenceStructure.OriginalDescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebReferenceStructure.ChoiceIdentifierNamePropertyDescriptor, WebReferenceStructure.ChoiceIdentifierNamePropertyMetadata);
                }
            }

            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectKind.RuntimeProperties"/>.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // without a null check.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// See <see cref="ServiceStudio.Model.AbstractObjectKind.Children"/>.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                // Kind-level children are the metadata collection and then the attributes
                // collection. The instance's ChildCollections also lists text resources.
                get
                {
                    yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
                    yield return AttributesCollectionMetadata;
                }
            }

        }
    }
}
