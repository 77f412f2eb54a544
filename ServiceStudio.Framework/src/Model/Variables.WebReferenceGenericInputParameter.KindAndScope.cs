/*
 * Describes how the model handles input parameters of web reference methods. The nested Kind class
 * gives the model its metadata: tag name, display name, help identifiers, ordered property list,
 * child collections and the software unit class. It also builds parameter objects from an object
 * key, both when loading and when merging. Its placement check allows these parameters only under
 * web reference method signatures. Two private scope classes fit the generic input parameter scope
 * cache and scope entry to this owner type and add no scope entries of their own.
 */
namespace ServiceStudio.Model;

using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

public static partial class Variables
{
    /// <summary>
    /// Represents a parameter of a WS method (web reference).
    /// </summary>
    public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, IObjectWithOriginalName, IObjectWithWritableName, IObjectWithOriginalNameSpace, IWebReferenceObjectWithSerializationAttributes, IObjectWithDefaultValue, IInputParameterWithTestValue, IObjectWithOriginalDescription
    {
        /// <summary>
        /// Represents the Element kind.
        /// </summary>
        public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
        {
            /// <summary>
            /// Fixed string that names this kind as a tag. It must match the type's full nested
            /// name exactly, so renaming the class without changing this value would leave the two
            /// apart.
            /// </summary>
            public override string TagName
            {
                get { return "Variables.WebReferenceGenericInputParameter"; }
            }


            public override string DisplayName
            {
                get { return "Input Parameter"; }
            }


            /// <summary>
            /// Both creation paths return a new parameter with the same key. A parameter loaded
            /// from storage and one produced by a merge therefore end up as the same concrete type.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new WebReferenceGenericInputParameter(key);
            }


            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new WebReferenceGenericInputParameter(key);
            }


            /// <summary>
            /// Both conditions must hold. The base checks must pass, and the parent kind must be
            /// the single Instance of the action-signature kind for WebReferenceMethod. Any other
            /// signature kind is rejected, even if the base check accepts it.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                       parentKind == AbstractActionSignatureKind<ServiceStudio.Model.WebReferenceMethod.Kind>.Instance;
            }


            /// <summary>
            /// These help identifiers are returned as fixed constants. They do not depend on the
            /// instance state.
            /// </summary>
            public override int PropertyHelpId
            {
                get { return 30100; }
            }


            public override int HelpId
            {
                get { return 17136; }
            }


            public override string DocName
            {
                get { return "InputParameter"; }
            }


            /// <summary>
            /// Returning false tells the framework not to count referers for this kind.
            /// </summary>
            public override bool CountReferers
            {
                get { return false; }
            }


            /// <summary>
            /// Marks the parameter as belonging to the WebReference software unit class. Other
            /// input parameter kinds may report a different class.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebReference; }
            }


            /// <summary>
            /// The iterator yields 15 pairs in a fixed order each time it is enumerated. Name and
            /// Description use their Default metadata variants. The last nine pairs cover data that
            /// only web references carry, such as original name, namespace, occurrence limits and
            /// nillable.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.LambdaParameterTypePropertyDescriptor, AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGenericInputParameter.DescriptionPropertyDescriptor, AbstractGenericInputParameter.DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractGenericInputParameter.TypePropertyDescriptor, AbstractGenericInputParameter.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.IsMandatoryPropertyDescriptor, AbstractInputParameter.IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TestValuePropertyDescriptor, TestValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValueBehaviorPropertyDescriptor, DefaultValueBehaviorPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalDescriptionPropertyDescriptor, OriginalDescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalDefaultValuePropertyDescriptor, OriginalDefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MinOccursPropertyDescriptor, MinOccursPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxOccursPropertyDescriptor, MaxOccursPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NillablePropertyDescriptor, NillablePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNameSpacePropertyDescriptor, OriginalNameSpacePropertyMetadata);
                }
            }


            /// <summary>
            /// Returns an empty sequence rather than null. Callers can enumerate it without a null
            /// check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }


            /// <summary>
            /// Yields exactly two child collections: test attribute values, then metadata.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Scope cache tied to one WebReferenceGenericInputParameter. The constructor takes only
        /// that type, so the Owner cast below always succeeds for owners passed through it.
        /// </summary>
        private class WebReferenceGenericInputParameterScopeCache : AbstractGenericInputParameterScopeCache
        {
            private WebReferenceGenericInputParameter Owner
            {
                get { return (WebReferenceGenericInputParameter)owner; }
            }


            public WebReferenceGenericInputParameterScopeCache(WebReferenceGenericInputParameter owner) : base(owner)
            {
            }


            /// <summary>
            /// Only calls the base implementation. This class adds no scope entries beyond those of
            /// a generic input parameter.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for this parameter type. The parent, context and owner are all passed to the
        /// base constructor unchanged.
        /// </summary>
        private class WebReferenceGenericInputParameterScopeEntry : AbstractGenericInputParameterScopeEntry
        {
            /// <summary>
            /// Casts OwnerObject to the concrete type. If OwnerObject held any other type, the cast
            /// would throw InvalidCastException.
            /// </summary>
            private WebReferenceGenericInputParameter Owner
            {
                get { return (WebReferenceGenericInputParameter)OwnerObject; }
            }


            public WebReferenceGenericInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, WebReferenceGenericInputParameter owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}
