/*
 * Describes the model object shown to users as a "Service Action" and how it behaves inside the
 * model. It decides where the object may be placed or pasted, and how it is created from a key
 * when loading or merging. It also lists the editable properties and child collections the object
 * exposes, and how it becomes a reference element on import. Both partial declarations of
 * ServiceAPIMethod, and of its nested Kind, combine into one class. The second declaration adds
 * the IServiceAction interface and the tag and display names.
 */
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
                /// <summary>
                /// The base rule must pass and the parent must be the eSpace kind singleton itself,
                /// compared by reference, so nesting under any other kind is rejected even if the
                /// base allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind == ESpace.Kind.Instance);
                }

                public override AbstractObject CreateReferenceOnImport(ServiceStudio.Import.CreateReferenceOnImportArgs args)
                {
                    // The base lookup is tried first. Only when it yields null does the top-level
                    // reference lookup run, using the referer, the original identifier and the
                    // importer from the same args.
                    return base.CreateReferenceOnImport(args) ?? ServiceStudio.Import.ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                protected override void SetAdditionalData(AbstractObject self, Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);

                    // Runs after the base data is set, so both contributions reach the setter. The
                    // cast throws if self does not implement ITopLevelReferenceableElement.
                    ServiceStudio.Import.ImportExtensions.SetAdditionalData((ITopLevelReferenceableElement)self, additionalDataSetter, forReference);
                }

                /// <inheritdoc/>
                public override RuntimeKind RuntimeKind
                {
                    // Marks this kind as running on the server side.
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
                    // A lazy iterator that builds the same eleven descriptor/metadata pairs each
                    // time it is enumerated, in this fixed order. A new editable property appears
                    // only if a yield is added here.
                    get
                    {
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
                        // This kind exposes no runtime properties, so callers get an empty
                        // sequence rather than null.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <inheritdoc/>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The six child collections are tree-visible nodes, hidden nodes,
                        // metadata, local variables, input parameters and output parameters,
                        // returned in that order on every enumeration.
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
                    // The source is the generic kind singleton closed over ServiceAPIMethod.Kind,
                    // so this conversion applies to this kind only.
                    get { return AbstractServiceAPIMethodKind<ServiceAPIMethod.Kind>.Instance; }
                }

                /// <inheritdoc/>
                public override AbstractObjectKind TargetKind
                {
                    // Conversion produces a ReferenceServiceAPIMethod, the reference counterpart
                    // of this element.
                    get { return ReferenceServiceAPIMethod.Kind.Instance; }
                }
            }

            /// <summary>
            /// Adds no scope entries of its own: AddEntries defers entirely to the base. Owner only
            /// recasts the base owner field to the concrete type.
            /// </summary>
            private class ServiceAPIMethodScopeCache : AbstractServiceAPIMethodScopeCache
            {
                private ServiceAPIMethod Owner
                {
                    get { return (ServiceAPIMethod)owner; }
                }

                public ServiceAPIMethodScopeCache(ServiceAPIMethod owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// A scope entry whose owner is the concrete method, reached by casting OwnerObject.
            /// All behaviour comes from the base entry.
            /// </summary>
            private class ServiceAPIMethodScopeEntry : AbstractServiceAPIMethodScopeEntry
            {
                private ServiceAPIMethod Owner
                {
                    get { return (ServiceAPIMethod)OwnerObject; }
                }

                public ServiceAPIMethodScopeEntry(ScopeEntry parent, AbstractObject context, ServiceAPIMethod owner) : base(parent, context, owner)
                {
                }            
            }
        }

		public sealed partial class ServiceAPIMethod : Flows.AbstractServiceAPIMethod, BridaNia.Model.Logic.IServiceAction {

			#region FromServiceAPIMethodToReferenceConversion definition

			/// <summary>
			/// A second conversion whose real target is the generic Reference kind, while
			/// PerceivedTargetKind reports it as a ReferenceServiceAPIMethod signature.
			/// </summary>
			public sealed class FromServiceAPIMethodToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromServiceAPIMethodToReferenceConversion> {


				public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData) {
					var osRemoteData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
					// Each check depends on the one before. The null test on the origin data
					// guards the GetSourceESpace call, and the conversion is refused when the
					// target's owning eSpace is a library eSpace. For example, origin data naming
					// a source eSpace, pasted into a non-library eSpace, gives true.
					return osRemoteData != null && osRemoteData.GetSourceESpace() != null && !target.Object.OwnerESpace.IsLibraryEspace;
				}

				public override AbstractObjectKind SourceKind { get { return Flows.AbstractServiceAPIMethodKind<Flows.ServiceAPIMethod.Kind>.Instance; } }
				public override AbstractObjectKind TargetKind { get { return ServiceStudio.Model.AbstractObjectKind<Reference.Kind>.Instance; } }
				public override AbstractObjectKind PerceivedTargetKind { get { return AbstractActionSignatureKind<ReferenceServiceAPIMethod.Kind>.Instance; } }
			}

			#endregion


			#region Kind definition

			public sealed partial class Kind : Flows.AbstractServiceAPIMethodKind<Flows.ServiceAPIMethod.Kind> {

				/// <summary>
				/// When the paste target is an eSpace, only a service eSpace accepts this kind and
				/// the base rule is not consulted. Every other target falls back to the base
				/// decision.
				/// </summary>
				public override bool IsPasteSupported(AbstractObject pasteTarget) {
					if (pasteTarget is ESpace) {
						return ((ESpace)pasteTarget).IsServiceEspace;
					} else {
						return base.IsPasteSupported(pasteTarget);
					}
				}

			/// <summary>
			/// The fixed tag string for this kind, alongside the user-facing name "Service Action".
			/// </summary>
			public override String TagName { get { return "Flows.ServiceAPIMethod"; } }
			public override String DisplayName { get { return "Service Action"; } }

			/// <summary>
			/// Loading and merging both build a plain ServiceAPIMethod from the supplied key.
			/// Neither path copies other state here.
			/// </summary>
			override protected AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
				return new Flows.ServiceAPIMethod(key);
			}

			override protected AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
				return new Flows.ServiceAPIMethod(key);
			}
		}

			#endregion

		}
    }        
}
