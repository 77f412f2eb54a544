using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// Class for all the Output elements of an server Action
        /// </summary>
        public sealed partial class ReferenceGenericOutputParameter : AbstractGenericOutputParameter
        {

            /// <summary>
            /// Object to hold for this element kind
            /// </summary>
            public sealed partial class Kind : AbstractGenericOutputParameterKind<Kind>
            {

                /// <summary>
                /// Tag name of the element in the source code file.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        // This tag is what the loader matches in the saved file, so renaming it
                        // stops existing files from loading this element.
                        return "Variables.ReferenceGenericOutputParameter";
                    }
                }

                /// <summary>
                /// Display name of the element in the user interface
                /// </summary>
                public override string DisplayName
                {
                    get
                    {
                        // Shares its display name with the process output kind, so users see both
                        // as the same label.
                        return "Output Parameter";
                    }
                }


                /// <summary>
                /// Instance creator when the element is loaded from file
                /// </summary>
                /// <param name="key">Object identifier</param>
                /// <returns>Element Instance</returns>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading and merging build the same plain instance from the key alone; any
                    // extra setup must be added to both creators.
                    return new ReferenceGenericOutputParameter(key);
                }

                /// <summary>
                /// Instance creator when the element is created in merge
                /// </summary>
                /// <param name="key">Object identifier</param>
                /// <returns>Element Instance</returns>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceGenericOutputParameter(key);
                }

                /// <summary>
                /// Validates whether a certain kind can be parent of the current kind
                /// </summary>
                /// <param name="parentKind">ParentObjectKind to validate</param>
                /// <returns>true if kind can be parent</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Unlike the process input, which demands one exact parent kind, any kind
                    // derived from the reference action kind is accepted here, as long as the base
                    // rules also allow it.
                    return BaseIsAllowedInKind(parentKind) &&
                        parentKind is AbstractReferenceActionKind;
                }

                /// <summary>
                /// Indicates if the element is stored as a text resource in external location.
                /// </summary>
                public override bool StoresTextResources
                {
                    get { return false; }
                }

                /// <summary>
                /// It indicates the keyword to be used in the formatter for this element
                /// </summary>
                public override string DocName
                {
                    // Keyword used by the formatter; it drops the "Reference" and "Generic" parts
                    // of the tag name.
                    get { return "OutputParameter"; }
                }

                /// <summary>
                /// It indicates if this element type needs to have is list of references counted. This is only true for some element types that are not global.
                /// </summary>
                public override bool CountReferers
                {
                    // Referers are counted for this kind, so the references to each output
                    // parameter are tracked.
                    get { return true; }
                }

                /// <summary>
                /// It indicates which type is the SoftwareUntiClass for this object type
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    // Classed as client, while the process input kind is classed as server.
                    get { return SoftwareUnitClass.Client; }
                }

                /// <summary>
                /// Returns the properties that define the element
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The order of these pairs is the order in which the properties are
                        // exposed. Unlike the process input, there is an index property but no
                        // mandatory flag or lambda parameter type.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IndexPropertyDescriptor, IndexPropertyMetadata);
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
                        // Declares no child collections, so nothing can be nested under an output
                        // parameter.
                        return Enumerable.Empty<CollectionMetadata>();
                    }
                }
            }

            /// <summary>
            /// Object to hold for this element scope cache
            /// </summary>
            private class ReferenceGenericOutputParameterScopeCache : AbstractGenericOutputParameterScopeCache
            {
                /// <summary>
                /// Owner object of the cash
                /// </summary>
                private ReferenceGenericOutputParameter Owner
                {
                    // The cast holds because the only constructor takes this element type.
                    get { return (ReferenceGenericOutputParameter)owner; }
                }

                /// <summary>
                /// Constructor
                /// </summary>
                /// <param name="owner">Element to which this scope cache refers</param>
                public ReferenceGenericOutputParameterScopeCache(ReferenceGenericOutputParameter owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// This method will create all the entries for the given element scope cache.
                /// </summary>
                protected override void AddEntries()
                {
                    // Adds no entries of its own; scope entries are exactly those of the base
                    // output parameter.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Object to hold for this element scope entry
            /// </summary>
            private class ReferenceGenericOutputParameterScopeEntry : AbstractGenericOutputParameterScopeEntry
            {
                /// <summary>
                /// Owner object of the entry
                /// </summary>
                private ReferenceGenericOutputParameter Owner
                {
                    // Same cast rule as the cache: the constructor only accepts this element type.
                    get { return (ReferenceGenericOutputParameter)OwnerObject; }
                }

                /// <summary>
                /// Constructor
                /// </summary>
                /// <param name="parent">Parent entry element</param>
                /// <param name="context">Context to which this entry refers.</param>
                /// <param name="owner">Element to which this entry refers.</param>
                public ReferenceGenericOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceGenericOutputParameter owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
