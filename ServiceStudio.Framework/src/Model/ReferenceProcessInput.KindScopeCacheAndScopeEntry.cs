using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    partial class Variables
    {

        public sealed partial class ReferenceProcessInput : AbstractProcessInput
        {

            #region Kind class

            /// <summary>
            /// Class that holds all information of the ReferenceProcessInput object kind
            /// </summary>
            public sealed partial class Kind : AbstractProcessInputKind<Kind>
            {
                #region Instance Overrides

                /// <summary>
                /// Tag name of the element in the source code file.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        // Must stay stable, because saved files refer to the element by this tag.
                        return "Variables.ReferenceProcessInput";
                    }
                }

                /// <summary>
                /// Display name of the element in the user interface
                /// </summary>
                public override string DisplayName
                {
                    get
                    {
                        return "Input Parameter";
                    }
                }

                /// <summary>
                /// Instance creator when the element is loaded from file
                /// </summary>
                /// <param name="key">Object identifier</param>
                /// <returns>Element Instance</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Both creators build the instance from the key alone, so any change to
                    // construction has to be made in both.
                    return new ReferenceProcessInput(key);
                }

                /// <summary>
                /// Instance creator when the element is created in merge
                /// </summary>
                /// <param name="key">Object identifier</param>
                /// <returns>Element Instance</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceProcessInput(key);
                }

                /// <summary>
                /// Validates whether a certain kind can be parent of the current kind
                /// </summary>
                /// <param name="parentKind">ParentObjectKind to validate</param>
                /// <returns>true if kind can be parent</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Only the single reference process kind is accepted, compared by its shared
                    // instance rather than by type, so subclasses of that kind are rejected.
                    return BaseIsAllowedInKind(parentKind) &&
                        parentKind == AbstractObjectKind<ReferenceProcess.Kind>.Instance;
                }

                /// <summary>
                /// Indicates if the element is stored as a text resource in external location.
                /// </summary>
                public override bool StoresTextResources
                {
                    get { return false; }
                }

                /// <summary>
                /// It indicates which type is the SoftwareUntiClass for this object type
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    // Written with the full namespace because this file does not import the
                    // implementation namespace.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.Server; }
                }

                /// <summary>
                /// Returns the properties that define the element
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The order of these pairs is the order in which the properties are
                        // exposed; the mandatory flag and lambda parameter type exist only on this
                        // input.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LambdaParameterTypePropertyDescriptor, LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns the runtime properties that define the element
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // No runtime properties are exposed.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// List of element metadata
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // No child collections, so an input parameter is always a leaf.
                        return Enumerable.Empty<CollectionMetadata>();
                    }
                }

                #endregion
            }

            #endregion

            #region Scope

            /// <summary>
            /// Object to hold for this element scope cache
            /// </summary>
            private class ReferenceProcessInputScopeCache : AbstractProcessInputScopeCache
            {
                /// <summary>
                /// Owner object of the cash
                /// </summary>
                private ReferenceProcessInput Owner
                {
                    // Safe to cast because the constructor only accepts this element type.
                    get { return (ReferenceProcessInput)owner; }
                }

                /// <summary>
                /// Constructor
                /// </summary>
                /// <param name="owner">Element to which this scope cache refers</param>
                public ReferenceProcessInputScopeCache(ReferenceProcessInput owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// This method will create all the entries for the given element scope cache.
                /// </summary>
                protected override void AddEntries()
                {
                    // Contributes nothing beyond the base input scope entries.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Object to hold for this element scope entry
            /// </summary>
            private class ReferenceProcessInputScopeEntry : AbstractProcessInputScopeEntry
            {
                /// <summary>
                /// Owner object of the entry
                /// </summary>
                private ReferenceProcessInput Owner
                {
                    // Same cast rule as the cache constructor.
                    get { return (ReferenceProcessInput)OwnerObject; }
                }

                /// <summary>
                /// Constructor
                /// </summary>
                /// <param name="parent">Parent entry element</param>
                /// <param name="context">Context to which this entry refers.</param>
                /// <param name="owner">Element to which this entry refers.</param>
                public ReferenceProcessInputScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceProcessInput owner)
                    : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
    }
}
