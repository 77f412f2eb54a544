/*
 * Adds copy, clone, child-handling and property-list members to partial classes nested in
 * Variables. ValidRuntimeProperty sends AbstractMetadata children into its Metadata collection,
 * calling Collections.Initialize on it before use, and passes every other child to the base class.
 * Its ChildrenMetadataClone leaves out metadata whose kind belongs to the ElementsMetadata
 * feature. The Kind classes for ActivityOutput, AdvancedQueryParameter and ProcessInput yield
 * pairs of property descriptor and property metadata in a fixed order. The two Clone overrides
 * start from base.Clone() and then assign the fields that are declared here; ActivityOutput also
 * clones its metadata sequence and reattaches the copy to the new object.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic;
using BridaNia.Internal.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Scope;
using BridaNia.MetaModel;
using ServiceStudio.Properties;
using BridaNia.Model.Concurrency;
using BridaNia.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ServiceStudio.CopyPaste;
using System.IO;


namespace ServiceStudio.Model;

public static partial class Variables
{
    /// <summary> 
    /// ValidRuntimeProperty
    /// </summary>
    public sealed partial class ValidRuntimeProperty : AbstractValidRuntimeProperty
    {
        /// <summary>
        /// Children AbstractObjects that have IsDetachable as false will not be copied through this method.
        /// </summary>
        public override void CopyPropertiesTo(ValidRuntimeProperty dest)
        {
            // IMPORTANT: If the method is changed, AbstractObject.Clone() needs to be changed as well

            base.CopyPropertiesTo(dest);
        }

        /// <summary>
        /// Copies the values of the AbstractObject properties to the desired AbstractObject.
        /// Instead of copying the children of the object received, copy the references, if property is in the ShallowCopyProperties list
        /// Returns true if any property has been changed, false if all properties are already up to date.
        /// </summary>
        public sealed override bool CopyPropertiesFromToReference(ValidRuntimeProperty fromObject)
        {
            // All of the copying is done by the base class and its result is passed back
            // unchanged, so true still means at least one property on this object differed from
            // fromObject.
            bool propertiesChanged = base.CopyPropertiesFromToReference(fromObject);

            return propertiesChanged;
        }

        protected override void IntializeKind()
        {
            // The result of Initialize is assigned back to Metadata, so later Add and RemoveAt
            // calls use whatever collection Initialize returns for this owner and
            // MetadataCollectionMetadata.
            Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
        }

        public override void AddChild(IObject child)
        {
            // Only AbstractMetadata children take this branch. A null child fails the pattern test
            // and falls through to base.AddChild, the same as any other child type.
            if (child is AbstractMetadata makeChild)
            {
                // Initialize is called again here, so adding a metadata child uses a collection
                // produced by Initialize even if IntializeKind has not run on this instance.
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                // Add returns a bool, but AddChild returns void. The result is handed only to
                // DebugExtensions.AndCheckResult and is not returned to the caller.
                DebugExtensions.AndCheckResult(Metadata.Add(makeChild));
                // Returning here keeps the metadata child from also reaching base.AddChild.
                return;
            }

            base.AddChild(child);
        }

        public override bool RemoveChild(int indexInParent, IObject child)
        {
            // The element is removed by position, not by identity. The child argument only chooses
            // this branch, so indexInParent must be the child's index within Metadata, and
            // Metadata must already be set.
            if (child is AbstractMetadata)
            {
                Metadata.RemoveAt(indexInParent);
                // True is reported whenever RemoveAt completes, without checking whether the
                // removed element is the same object as child.
                return true;
            }

            // Any child that is not metadata goes to the base class, and its bool result is
            // returned unchanged.
            return base.RemoveChild(indexInParent, child);
        }

        /// <summary>
        /// List of children metadata that AbstractMetaData can be cloned.
        /// </summary>
        public override IEnumerable<AbstractMetadata> ChildrenMetadataClone
        {
            get
            {
                // A metadata child is kept when its kind has no model feature or has a feature
                // other than ElementsMetadata. For example, a child whose kind has a null
                // ModelFeature is kept, while one tagged ElementsMetadata is dropped from the
                // clone list.
                return base.ChildrenMetadataClone.Where(c =>
                    c.AbstractObjectKind.ModelFeature == null ||
                    c.AbstractObjectKind.ModelFeature !=
                    ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata);
            }
        }

        #region Kind Enumerations

        #endregion
    }

    /// <summary>
    /// Represents an activity output.
    /// </summary>
    public sealed partial class ActivityOutput : AbstractActivityOutput, BridaNia.Model.Processes.IActivityOutputParameter
    {
        /// <summary>
        /// Contains metadata about the abstract object kind
        /// </summary>
        public sealed partial class Kind : AbstractActivityOutputKind<Kind>, IHasSiblingCreationCommandKind
        {
            #region Kind Enumerations

            /// <summary>
            /// Each enumeration yields ten pairs lazily, in this order: name, default value,
            /// description, type and activity input, followed by five audit properties. Consumers
            /// see the properties in the order they are yielded here.
            /// </summary>
            protected override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>>
                AbstractObjectProperties()
            {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    AbstractVariable.NamePropertyDescriptor,
                    AbstractVariable.NamePropertyMetadataDefault);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                    Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.AbstractOutputParameter.DescriptionPropertyDescriptor,
                    Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.AbstractActivityOutput.TypePropertyDescriptor,
                    Variables.AbstractActivityOutput.TypePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.AbstractActivityOutput.ActivityInputPropertyDescriptor,
                    Variables.AbstractActivityOutput.ActivityInputPropertyMetadata);

                // The five audit pairs use descriptors and metadata declared on ActivityOutput
                // itself, while the first five pairs come from its abstract base classes.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.ActivityOutput.CreatedByPropertyDescriptor,
                    Variables.ActivityOutput.CreatedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.ActivityOutput.LastModifiedByPropertyDescriptor,
                    Variables.ActivityOutput.LastModifiedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.ActivityOutput.LastModifiedDatePropertyDescriptor,
                    Variables.ActivityOutput.LastModifiedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.ActivityOutput.LastMergedByPropertyDescriptor,
                    Variables.ActivityOutput.LastMergedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
                    Variables.ActivityOutput.LastMergedDatePropertyDescriptor,
                    Variables.ActivityOutput.LastMergedDatePropertyMetadata);
            }

            #endregion
        }
    }

    /// <summary>
    /// Represents an advanced query parameter.
    /// </summary>
    public sealed partial class AdvancedQueryParameter : AbstractQueryParameter, BridaNia.Model.Logic.ISQLInputParameter
    {
        /// <summary>
        /// Contains metadata about the abstract object kind
        /// </summary>
    }

        public sealed partial class AdvancedQueryParameter : Variables.AbstractQueryParameter, ISQLInputParameter
        {
            public sealed partial class Kind : Variables.AbstractQueryParameterKind<Variables.AdvancedQueryParameter.Kind>
            {
                /// <summary>
                /// Yields twelve pairs, built from members of AbstractVariable,
                /// AbstractQueryParameter, AbstractParameterWithSource, AbstractInputParameter and
                /// AdvancedQueryParameter. Each descriptor is cast to PropertyDescriptor so that
                /// every call to Pair.Create uses the same generic argument types.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    // The Public descriptor comes from AbstractVariable, but it is paired with the
                    // metadata that AbstractQueryParameter declares, so the two halves of this
                    // pair come from different classes.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractVariable.PublicPropertyDescriptor, Variables.AbstractQueryParameter.PublicPropertyMetadata);
                    // Record is the only pair in this list whose descriptor and metadata are both
                    // declared on AdvancedQueryParameter.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AdvancedQueryParameter.RecordPropertyDescriptor, Variables.AdvancedQueryParameter.RecordPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.FilterTypePropertyDescriptor, Variables.AbstractQueryParameter.FilterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractParameterWithSource.SourcePropertyDescriptor, Variables.AbstractParameterWithSource.SourcePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.CalculatedValuePropertyDescriptor, Variables.AbstractQueryParameter.CalculatedValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractInputParameter.LambdaParameterTypePropertyDescriptor, Variables.AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.DescriptionPropertyDescriptor, Variables.AbstractQueryParameter.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.MandatoryPropertyDescriptor, Variables.AbstractQueryParameter.MandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.TypePropertyDescriptor, Variables.AbstractQueryParameter.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.DefaultValuePropertyDescriptor, Variables.AbstractQueryParameter.DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.TestValuePropertyDescriptor, Variables.AbstractQueryParameter.TestValuePropertyMetadata);
                }
            }
        }

    // Moved from ActivityOutput.KindAndAuditFields.cs and AdvancedQueryParameter.cs: Clone() overrides of this design (no base Clone() to override).
    public sealed partial class ActivityOutput
    {
            /// <summary>
            /// The copy is built in three steps: base.Clone(), then assigning the five audit
            /// fields, then the metadata sequence. ClearEnumState is called on the copy once all of
            /// these fields are set.
            /// </summary>
            public override object Clone()
            {
                Variables.ActivityOutput obj = (Variables.ActivityOutput)base.Clone();
                	            // Because these fields are assigned after base.Clone, the copy
                	            // keeps the source's created, modified and merged values instead
                	            // of starting with fresh ones.
                	            obj._createdBy = _createdBy;
	            obj._lastModifiedBy = _lastModifiedBy;
	            obj._lastModifiedDate = _lastModifiedDate;
	            obj._lastMergedBy = _lastMergedBy;
	            obj._lastMergedDate = _lastMergedDate;
	            
                // A source with no metadata sequence gives a copy that also has none.
                if (_metadata == null)
                {
                    obj._metadata = null;
                }
                else
                {
                    // The sequence is cloned instead of shared, and the copy's Parent and
                    // ParentCollectionMetadata are then set explicitly. This makes the cloned
                    // metadata refer to obj and its Metadata collection, whatever the sequence
                    // clone carried over from the source.
                    obj._metadata = (ISSSequence<AbstractMetadata>)_metadata.Clone();
                    obj._metadata.Parent = obj;
                    obj._metadata.ParentCollectionMetadata = MetadataCollectionMetadata;
                }

                // Runs only on the new object, after every copied field is in place, so the source
                // object's state is not touched.
                obj.ClearEnumState();

                return obj;
            }
    }

    public sealed partial class AdvancedQueryParameter
    {
		/// <summary>
		/// Apart from what base.Clone produces, _expandInline is the only field this override
		/// assigns on the copy.
		/// </summary>
		public override object Clone()
		{
		    Variables.AdvancedQueryParameter obj = (Variables.AdvancedQueryParameter)base.Clone();
			obj._expandInline = _expandInline;
            return obj;
		}
    }

    // Moved from Variables.ProcessAndReferenceParameterKinds.cs: ProcessInput.Kind's GetPropertiesMetadata of this design (no base kind declares it;
    // RequireAuthorization/IsHttpBody/IsFileUpload and AbstractInputParameter's Description descriptor exist nowhere).
    public sealed partial class ProcessInput
    {
        public sealed partial class Kind
        {
                /// <summary>
                /// Yields thirteen pairs, each created with the Pair constructor rather than
                /// Pair.Create. The order is name, default value, description, type,
                /// RequireAuthorization, IsMandatory, IsHttpBody and IsFileUpload, followed by five
                /// audit properties.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata()
                {
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.DescriptionPropertyDescriptor, AbstractInputParameter.DescriptionPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.TypePropertyDescriptor, AbstractProcessInput.TypePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.RequireAuthorizationPropertyDescriptor, AbstractProcessInput.RequireAuthorizationPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.IsMandatoryPropertyDescriptor, AbstractProcessInput.IsMandatoryPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.IsHttpBodyPropertyDescriptor, AbstractProcessInput.IsHttpBodyPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.IsFileUploadPropertyDescriptor, AbstractProcessInput.IsFileUploadPropertyMetadata);
                    // The descriptors for the audit pairs come from AbstractProcessInput, but the
                    // metadata comes from ProcessInput, so each of these five pairs joins members
                    // of two different classes.
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.CreatedByPropertyDescriptor, Variables.ProcessInput.CreatedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastModifiedByPropertyDescriptor, Variables.ProcessInput.LastModifiedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastModifiedDatePropertyDescriptor, Variables.ProcessInput.LastModifiedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastMergedByPropertyDescriptor, Variables.ProcessInput.LastMergedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractProcessInput.LastMergedDatePropertyDescriptor, Variables.ProcessInput.LastMergedDatePropertyMetadata);
                }
        }
    }
}
