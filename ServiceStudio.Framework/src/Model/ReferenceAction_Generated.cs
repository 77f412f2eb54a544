/*
 * Adds the folder property and the two parameter collections to ReferenceAction's property and
 * child metadata. Properties puts the folder descriptor after the base descriptors, and
 * GetPropertyByName checks for the folder before asking the base class. Both generic
 * child-collection queries go through one static helper. The helper sorts the requested type into
 * inputs-and-outputs, inputs-only or outputs-only, and the two queries differ only in whether
 * indirect children count. ChildCollections lists inputs before outputs, the same order the helper
 * yields and Kind.Children uses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
	#region ReferenceAction

	public sealed partial class ReferenceAction
    {
        /// <summary>
        /// Cached per instance and null until Properties is first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region Properties

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The combined array is built once and cached for later calls.
                if (properties == null)
                {
                    // The folder descriptor is appended last, so with N base descriptors the array
                    // holds N+1 entries and the folder sits at index N.
                    properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { FolderPropertyDescriptor }).ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// The folder is looked up here; every other name goes to the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Plain string equality, so the match is case-sensitive and must be exact.
            if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Only the base validation runs; the folder adds no checks of its own here.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

		#endregion

        #region Children

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // With indirect children included, IIntermediateObject and IObjectWithMetadata also
            // map to the input parameters collection.
            return GetParameterCollectionsForChildType(typeof(Type), true);
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Indirect children are left out, so IIntermediateObject or IObjectWithMetadata match
            // no set, fall into the unknown-type branch and yield nothing.
            return GetParameterCollectionsForChildType(typeof(Type), false);
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractReferenceAction.InputParametersCollectionMetadata;
                yield return AbstractReferenceAction.OutputParametersCollectionMetadata;
            }
        }

        /// <summary>
        /// Maps a child type to the parameter collections that may hold it. A type shared by inputs
        /// and outputs yields both collections, inputs first.
        /// </summary>
        private static IEnumerable<CollectionMetadata> GetParameterCollectionsForChildType(System.Type childType, bool includeIndirectChildren)
        {
            // For example, typeof(Interfaces.IParameter) sets this flag and yields the input
            // collection and then the output collection.
            bool inInputsAndOutputs = childType == typeof(AbstractVariable)
                || childType == typeof(Interfaces.IInputOrOutputParameter)
                || childType == typeof(Interfaces.IObjectWithDefaultValue)
                || childType == typeof(Interfaces.IObjectWithPropertiesReferedByName)
                || childType == typeof(Interfaces.IObjectWithTypeProperty)
                || childType == typeof(Interfaces.IObjectWithWritableName)
                || childType == typeof(Interfaces.IParameter)
                || childType == typeof(Interfaces.IReferedByName)
                || childType == typeof(Interfaces.IReferenceElement)
                || childType == typeof(Interfaces.ISignatureVisibleReferenceElement)
                || childType == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)
                || childType == typeof(Interfaces.IUserVisibleReferenceElement)
                || childType == typeof(Interfaces.IWatchable);

            // IIntermediateObject and IObjectWithMetadata only match input parameters when
            // indirect children are included.
            bool inInputsOnly = childType == typeof(Interfaces.IInputParameter)
                || childType == typeof(Variables.AbstractInputParameter)
                || childType == typeof(Variables.ReferenceGenericInputParameter)
                || (includeIndirectChildren && (childType == typeof(Interfaces.IIntermediateObject) || childType == typeof(Interfaces.IObjectWithMetadata)));

            // For example, typeof(Variables.ReferenceGenericOutputParameter) yields only the
            // output parameters collection.
            bool inOutputsOnly = childType == typeof(Variables.AbstractOutputParameter)
                || childType == typeof(Variables.ReferenceGenericOutputParameter);

            // An unknown type returns no collections, after being passed to the e-space element
            // selector type check.
            if (!inInputsAndOutputs && !inInputsOnly && !inOutputsOnly)
            {
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(childType);
                yield break;
            }

            if (inInputsAndOutputs || inInputsOnly)
            {
                yield return AbstractReferenceAction.InputParametersCollectionMetadata;
            }

            if (inInputsAndOutputs || inOutputsOnly)
            {
                yield return AbstractReferenceAction.OutputParametersCollectionMetadata;
            }
        }

        #endregion
	}

	#endregion
}
