// Members cut from built files (Variables.ClientVariableAndConstantDBInputKinds.cs, Variables.WebReferenceGenericOutputParameter.KindAndProperties.cs, Variables.ClientVariableAndInputParameterKinds.cs, Variables.Common.cs): another generator
// design's forms of members the built classes hold under their real names. Left out of the build.
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        // From Variables.ClientVariableAndConstantDBInputKinds.cs: explicit members of interfaces that declare none of them (IObject.Children,
        // IObject.ChildCollectionMetadatas<Type>) or that exist nowhere (IRenameTrackableObject); the built
        // ClientVariable holds them as ReferedObjects (Variables.ClientVariableAndConstantDBInputParameter.cs), GetCollectionsThatMayHaveChildrenOfType<Type>
        // (Variables.AdvancedQueryParameterAndClientVariable.cs) and the previous-type-name handling of Rebind (Variables.ClientVariableAndConstantDBInputParameter.cs).
        public sealed partial class ClientVariable
        {
        /// <summary>
        /// Children are listed in a fixed order: inherited children first, then the type, then the
        /// folder. The type and folder are skipped while null, so a variable with neither yields
        /// only the inherited children.
        /// </summary>
        IEnumerable<AbstractObject> global::ServiceStudio.Model.Interfaces.IObject.Children {
          get {
            foreach (AbstractObject child in base.Children) {
              yield return child;
            }
            if (_type != null)
              yield return _type;
            if (_folder != null)
              yield return _folder;
          }
        }

        /// <summary>
        /// Only intermediate-object queries get the metadata collection; any other requested type
        /// goes to the element-selector type check and yields nothing here.
        /// </summary>
        IEnumerable<CollectionMetadata> global::ServiceStudio.Model.Interfaces.IObject.ChildCollectionMetadatas<Type>() {
          if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            yield return Variables.AbstractGlobalClientVariable.MetadataCollectionMetadata;
          
          else
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Yields at most one name, the one kept with the previous type value; with no previous
        /// type value the sequence is empty.
        /// </summary>
        IEnumerable<String> IRenameTrackableObject.PreviousNames {
          get {
            if (PreviousTypeValue != null)
              yield return PreviousTypeValue.PreviousName;
          }
        }
        }

        // From Variables.WebReferenceGenericOutputParameter.KindAndProperties.cs: overrides of members no base declares; the built class holds them as
        // ChildCollections (Variables.WebReferenceGenericInputParameter.cs) and Expressions
        // (Variables.WebReferenceGenericInputParameter.ChildrenAndExpressions.cs).
        public sealed partial class WebReferenceGenericInputParameter
        {
			/// <summary>
			/// ShallowMembers lists every collection on the input parameter, including text
			/// resources, test attribute values and metadata, while EnumerateChildCollections
			/// returns only the three value collections. Keep the two lists consistent when adding
			/// a collection. The type argument is not consulted.
			/// </summary>
			protected override IEnumerable<CollectionMetadata> ShallowMembers(System.Type type) {
               yield return AbstractObject.TextResourcesCollectionMetadata;
               yield return TestAttributeValuesCollectionMetadata;
               yield return MetadataCollectionMetadata;
               yield return TestValueCollectionMetadata;
               yield return OriginalDefaultValueCollectionMetadata;
               yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
			}

			/// <summary>
			/// Only the test value, original default value and default value collections are
			/// treated as child collections; text resources, test attribute values and metadata are
			/// left out.
			/// </summary>
			protected override IEnumerable<CollectionMetadata> EnumerateChildCollections(System.Type type) {
               yield return TestValueCollectionMetadata;
               yield return OriginalDefaultValueCollectionMetadata;
               yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
			}
        }

        // From Variables.WebReferenceGenericOutputParameter.KindAndProperties.cs: an override of a member no base declares; the built class holds its test inside
        // InnerAddModelFeaturesUsages (WebReferenceGenericOutputParameter.SerializationAndMerge.cs).
        public sealed partial class WebReferenceGenericOutputParameter
        {
			internal override bool ShouldMergeTypeSpecificMetadata(AbstractMetadata c) {
               // Metadata whose kind belongs to the ElementsMetadata feature is excluded from
               // type-specific merging; any metadata with no model feature, or a different one, is
               // merged.
               return c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata;
            }
        }

        // From Variables.ClientVariableAndInputParameterKinds.cs: IPluginPartAction exists nowhere and nothing calls this.
        public partial class CustomActionInput
        {
            public partial class Kind
            {
                public IEnumerable<IPluginPartAction> GetPluginPartActions()
                {
                    // This returns an empty, non-null sequence, just like the iterator above, even
                    // though it is written as a plain return.
                    return Enumerable.Empty<IPluginPartAction>();
                }
            }
        }

        // From Variables.AbstractInputOutputParameterScopes.cs: GetReferencedItemsInternal of AbstractInputParameter and AbstractSerializableInputParameter,
        // which nothing calls and whose first form yields the PreviousValue of the lambda parameter type as an
        // AbstractObject; the built classes list what they refer to in YieldReferencedTypes and ReferedObjects.
        public abstract partial class AbstractInputParameter
        {
        /// <summary>
        /// Yields at most one item: the previous lambda parameter type value, when one is set.
        /// </summary>
        public IEnumerable<AbstractObject> GetReferencedItemsInternal()
        {
            if (PreviousLambdaParameterTypeValue != null)
            {
                yield return PreviousLambdaParameterTypeValue;
            }
        }
        }

        public abstract partial class AbstractSerializableInputParameter
        {
        /// <summary>
        /// Base items come first, then the type. A null type is skipped.
        /// </summary>
        public IEnumerable<AbstractObject> GetReferencedItemsInternal()
        {
            foreach (AbstractObject item in base.GetReferencedItemsInternal())
            {
                yield return item;
            }

            if (_type != null)
            {
                yield return _type;
            }
        }
        }

        // From Variables.Common.cs: an override of a member no base declares; the built class holds it as
        // ReferedObjects (AbstractQueryParameter.PropertiesAndAbstractReferenceParameter.cs).
        public abstract partial class AbstractReferenceParameter
        {
			/// <summary>
			/// Base dependencies come first, then the declared type if one is set, so an unset type
			/// adds nothing rather than a null entry.
			/// </summary>
			protected override IEnumerable<AbstractObject> Dependencies
			{
				get
				{
					foreach(AbstractObject p in base.Dependencies)
					{
						yield return p;
					}

					if(_type != null)
						yield return _type;
				}
			}
        }
    }
}
