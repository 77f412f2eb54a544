/*
 * Describes the web-reference generic output parameter for the model: its Kind, its instance state
 * and its collection-member queries, plus a member query for the web-reference input parameter.
 * The nested Kind gives the tag, display and help values, creates instances when loading or
 * merging, limits where the parameter may be placed, and lists its properties in a fixed order.
 * Instance fields hold the name, description and namespace strings, the occurrence bounds and the
 * nillable flag. AddMetadata and RemoveMetadata edit the Metadata collection that Children
 * reports, and Members and RequiredMembers choose collections by comparing the generic type
 * argument with interface types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericInputParameter : Variables.AbstractGenericInputParameter {
			/// <summary>
			/// This is an iterator, so the type comparison runs when the result is enumerated, not
			/// when Members is called. An IIntermediateObject argument yields two collections, test
			/// attribute values then metadata. IObjectWithMetadata yields only test attribute
			/// values.
			/// </summary>
			internal IEnumerable<CollectionMetadata> Members<Type>() where Type : BridaNia.Model.IObject {
               if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                  yield return TestAttributeValuesCollectionMetadata;
                  yield return MetadataCollectionMetadata;
               }
               else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                  yield return TestAttributeValuesCollectionMetadata;
               }
               else {
                  // No collection is yielded on this branch; the type is only passed to
                  // CheckIfTypeIsInTypesForESpaceElementSelector.
                  CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
               }
			}
		}
	}
}

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericInputParameter : Variables.AbstractGenericInputParameter {
		}
	}
}

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericInputParameter : Variables.AbstractGenericInputParameter {
		}
	}
}

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {
			public sealed partial class Kind : AbstractGenericOutputParameterKind<WebReferenceGenericOutputParameter.Kind> {
				public override string TagName { get { return "Variables.WebReferenceGenericOutputParameter"; } }

				public override string DisplayName { get { return "Output Parameter"; } }

				/// <summary>
				/// Loading and merging both build the parameter the same way, from the given key
				/// alone.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new Variables.WebReferenceGenericOutputParameter(key); }

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new Variables.WebReferenceGenericOutputParameter(key); }

				/// <summary>
				/// Both tests must pass. The parent kind is compared by reference with the single
				/// signature kind instance of WebReferenceMethod, so only that exact parent kind is
				/// accepted.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractActionSignatureKind<WebReferenceMethod.Kind>.Instance); }

				public override int PropertyHelpId { get { return 30101; } }

				public override int HelpId { get { return 17137; } }

				public override string DocName { get { return "OutputParameter"; } }

				public override bool CountReferers { get { return false; } }

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebReference; } }

				/// <summary>
				/// Each pair joins a descriptor with its metadata, in a fixed order: name,
				/// description, type, original name, default value, original description, min
				/// occurs, max occurs, nillable, original namespace.
				/// </summary>
				public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						// The cast to the base PropertyDescriptor is repeated on every line so
						// that Pair.Create infers the same pair type each time, matching the
						// element type of the sequence.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.AbstractGenericOutputParameter.TypePropertyDescriptor, Variables.AbstractGenericOutputParameter.TypePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.OriginalNamePropertyDescriptor, Variables.WebReferenceGenericOutputParameter.OriginalNamePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.OriginalDescriptionPropertyDescriptor, Variables.WebReferenceGenericOutputParameter.OriginalDescriptionPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.MinOccursPropertyDescriptor, Variables.WebReferenceGenericOutputParameter.MinOccursPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.MaxOccursPropertyDescriptor, Variables.WebReferenceGenericOutputParameter.MaxOccursPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.NillablePropertyDescriptor, Variables.WebReferenceGenericOutputParameter.NillablePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Variables.WebReferenceGenericOutputParameter.OriginalNameSpacePropertyDescriptor, Variables.WebReferenceGenericOutputParameter.OriginalNameSpacePropertyMetadata);
					}
				}

				/// <summary>
				/// No runtime properties are declared, so callers always get an empty sequence.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

				public override IEnumerable<CollectionMetadata> Children {
					get {
						// Metadata is the only child collection this kind reports.
						yield return Variables.WebReferenceGenericOutputParameter.MetadataCollectionMetadata;
					}
				}
			}

			/// <summary>
			/// Holds scope entries for one output parameter. Owner casts the base owner field back
			/// to WebReferenceGenericOutputParameter.
			/// </summary>
			private class WebReferenceGenericOutputParameterScopeCache : AbstractGenericOutputParameter.AbstractGenericOutputParameterScopeCache {
				private WebReferenceGenericOutputParameter Owner { get { return (WebReferenceGenericOutputParameter)owner; } }

				public WebReferenceGenericOutputParameterScopeCache(WebReferenceGenericOutputParameter owner) : base(owner) {
				}

				/// <summary>
				/// No entries of its own are added; everything comes from the base cache.
				/// </summary>
				protected override void AddEntries() {
					base.AddEntries();
				}
			}

			/// <summary>
			/// A scope entry tied to a parent entry and a context object; all three arguments go
			/// straight to the base constructor.
			/// </summary>
			private class WebReferenceGenericOutputParameterScopeEntry : AbstractGenericOutputParameter.AbstractGenericOutputParameterScopeEntry {
				private WebReferenceGenericOutputParameter Owner { get { return (WebReferenceGenericOutputParameter)OwnerObject; } }

				public WebReferenceGenericOutputParameterScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebReferenceGenericOutputParameter owner) : base(parent, context, owner) {
				}
			}
		}
	}
}

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {

			public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor OriginalDescriptionPropertyDescriptor { get; }

			public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor OriginalNamePropertyDescriptor { get; }

			public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor MinOccursPropertyDescriptor { get; }

			public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor MaxOccursPropertyDescriptor { get; }

			public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NillablePropertyDescriptor { get; }

			public static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor OriginalNameSpacePropertyDescriptor { get; }

			/// <summary>
			/// The metadata values are set by the static constructor in
			/// Variables.WebReferenceGenericOutputParameter.PropertyGetters.cs.
			/// </summary>
			public static PropertyMetadata OriginalDescriptionPropertyMetadata { get; }

			public static PropertyMetadata OriginalNamePropertyMetadata { get; }

			public static PropertyMetadata MinOccursPropertyMetadata { get; }

			public static PropertyMetadata MaxOccursPropertyMetadata { get; }

			public static PropertyMetadata NillablePropertyMetadata { get; }

			public static PropertyMetadata OriginalNameSpacePropertyMetadata { get; }

			
			/// <summary>
			/// Each string field starts empty rather than null, so reads before any value is set
			/// get "".
			/// </summary>
			private string _originalDescription = "";

			private string _originalName = "";

			/// <summary>
			/// Both occurrence bounds are kept as strings, not numbers, and start empty.
			/// </summary>
			private string _minOccurs = "";

			private string _maxOccurs = "";

			private bool _nillable = false;

			private string _originalNameSpace = "";

			/// <summary>
			/// Starts as an empty sequence; AddMetadata reinitializes it before each add.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		}
	}
}

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {
			/// <summary>
			/// Appends child to the end of Metadata. Collections.Initialize is called with this
			/// owner and MetadataCollectionMetadata first, so the C5 list cast on the next line
			/// works on the result of Initialize and not on the starting empty sequence.
			/// </summary>
			public void AddMetadata(BridaNia.Model.IMetadata child) {
				
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
				// The bool returned by the C5 Add is handed to DebugExtensions.AndCheckResult
				// instead of being discarded.
				DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add((AbstractMetadata)child));
            }
			
			/// <summary>
			/// Removal is by position: indexInParent alone selects the element to remove from the
			/// C5 list, so it must be a valid index into Metadata.
			/// </summary>
			public void RemoveMetadata(BridaNia.Model.IMetadata child, int indexInParent) {
				
				
				((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);

            }
		}
	}
}

namespace ServiceStudio.Model {
	public static partial class Variables {
		public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {
			/// <summary>
			/// Evaluated lazily like the input parameter's Members. Only IIntermediateObject yields
			/// a collection (the metadata collection); unlike the input parameter, there is no
			/// branch for IObjectWithMetadata.
			/// </summary>
			internal IEnumerable<CollectionMetadata> Members<Type>() where Type : BridaNia.Model.IObject {
               if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                  yield return Variables.WebReferenceGenericOutputParameter.MetadataCollectionMetadata;
               }
               else {
                  // Other type arguments yield nothing here; the type is only passed to
                  // CheckIfTypeIsInTypesForESpaceElementSelector.
                  CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
               }
			}
		}
		
		public sealed partial class WebReferenceGenericOutputParameter : Variables.AbstractGenericOutputParameter {
			/// <summary>
			/// Gives the same result as Members for every type argument: metadata for
			/// IIntermediateObject, and for any other type, a call to
			/// CheckIfTypeIsInTypesForESpaceElementSelector.
			/// </summary>
			internal IEnumerable<CollectionMetadata> RequiredMembers<Type>() where Type : BridaNia.Model.IObject {
               if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                  yield return Variables.WebReferenceGenericOutputParameter.MetadataCollectionMetadata;
               }
               else {
                  CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
               }
			}
		}
	}
}
