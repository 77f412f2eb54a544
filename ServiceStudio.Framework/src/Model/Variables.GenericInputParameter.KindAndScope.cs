/*
 * Defines how the input parameter object kind behaves in the model: how new instances are made (as
 * a sibling of an existing one, from a loader key or during a merge), which parent kinds may
 * contain it, and which properties and child collections it exposes. The kind is also the
 * singleton that the conversion class and generic base classes refer to through `Instance`. A
 * nested conversion pairs this kind with the reference variant's kind. A scope cache and scope
 * entry let the parameter show in scope trees, where custom-event icons and folders override the
 * base ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// Represents a parameter of an internal Logic action that can be optionally enriched with Metadata
        /// </summary>
        public sealed partial class GenericInputParameter : AbstractGenericInputParameter, IInputOrReferenceParameter
        {
            #region Kind subclass
            /// <summary>
            /// Definition of the <see cref="ServiceStudio.Model.Variables.GenericInputParameter"/> class.
            /// </summary>
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>, IHasSiblingCreationCommandKind
            {
                /// <summary>
                /// The model API tag name for this kind.
                /// </summary>
                public override string TagName { get { return "Variables.GenericInputParameter"; } }
                /// <summary>
                /// The user-facing label, kept separate from `TagName`, which the model API uses to
                /// identify the kind.
                /// </summary>
                public override string DisplayName { get { return "Input Parameter"; } }

                /// <see cref="ServiceStudio.Model.AbstractObjectKind.CreateSibling" />.
                public AbstractObject CreateSibling(AbstractObject obj)
                {
                    // Guards the cast below: the next line assumes the parent of `obj` implements
                    // `IParent<GenericInputParameter>`, which only holds when `obj` really is of
                    // this kind.
                    obj.AbstractObjectKind.MustBe(this);
                    // The new parameter is attached to the same parent as `obj`, so it becomes a
                    // sibling in the same parameter list.
                    var sibling = new GenericInputParameter((IParent<GenericInputParameter>)obj.GetParent(), null);

                    // Runs the shared post-creation hook before the sibling is handed back, so
                    // callers receive an object that has already been through it.
                    OnAfterCreateSibling(sibling);

                    return sibling;
                }


                /// <see cref="ServiceStudio.Model.AbstractObjectKind.CreateInstanceFromLoader" />.
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading and merging build the instance the same way, from its key alone,
                    // with no parent given.
                    return new GenericInputParameter(key);
                }

                /// <see cref="ServiceStudio.Model.AbstractObjectKind.CreateInstanceOnMerge" />.
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Same construction as the loader path; any difference between load and merge
                    // would have to live in the callers.
                    return new GenericInputParameter(key);
                }

                /// <summary>
                /// Both conditions must hold: the base check and membership in the list below.
                /// `ReferenceEquals` entries accept only that exact kind singleton, while `is`
                /// entries accept any kind deriving from the named abstract kind. For example, a
                /// kind derived from `Flows.AbstractUserActionKind` passes, but a custom event kind
                /// other than the web block one fails, because only that singleton is matched.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                        (ReferenceEquals(parentKind, Model.AbstractCustomEventKind<WebBlockCustomEvent.Kind>.Instance) ||
                        ReferenceEquals(parentKind, Model.AbstractObjectKind<PreviousScreen.Kind>.Instance) ||
                        parentKind is Flows.AbstractUserActionKind ||
                        parentKind is Flows.AbstractSystemActionKind ||
                        parentKind is NRFlows.AbstractClientActionFlowKind ||
                        ReferenceEquals(parentKind, Model.NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance) ||
                        parentKind is AbstractElementActionSignatureKind ||
                        ReferenceEquals(parentKind, NREvents.AbstractClientSideEventKind<NRWebWidgetEvents.EventHandler.Kind>.Instance)
                        || ReferenceEquals(parentKind, ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.UserScriptAction.Kind>.Instance)
                        || ReferenceEquals(parentKind, AbstractActionSignatureKind<BuiltinScriptAction.Kind>.Instance)
                        || ReferenceEquals(parentKind, TestFlows.AbstractTestFlowKind<TestFlows.TestStub.Kind>.Instance)
                        );
                }

                /// <summary>
                /// Name used for documentation of this kind, distinct from both `TagName` and
                /// `DisplayName`.
                /// </summary>
                public override string DocName { get { return "InputParameter"; } }
                public override bool CountReferers { get { return true; } }
                public override bool DocSummary { get { return true; } }

                /// <summary>
                /// Declares that a sibling-creation command exists, matching the `CreateSibling`
                /// implementation required by `IHasSiblingCreationCommandKind`.
                /// </summary>
                public override bool HasSiblingCreationCommand { get { return true; } }
             
                public override SoftwareUnitClass SoftwareUnitClass { get {return (SoftwareUnitClass.Variables_WebReferenceGenericInputParameter);} }

                /// <see cref="ServiceStudio.Model.AbstractObjectKind.Properties" />.
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // An iterator, so the twelve descriptor/metadata pairs are produced lazily and
                    // in this fixed order on every enumeration. Qualified entries come from base
                    // variable classes; unqualified ones resolve to members inherited by this
                    // kind.
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.LambdaParameterTypePropertyDescriptor, AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.IsMandatoryPropertyDescriptor, AbstractInputParameter.IsMandatoryPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TestValuePropertyDescriptor, TestValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <see cref="ServiceStudio.Model.AbstractObjectKind.RuntimeProperties" />.
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // without a null check.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <see cref="ServiceStudio.Model.AbstractObjectKind.Children" />.
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Exposes exactly two child collections, the test attribute values and the
                    // metadata entries, again yielded lazily in this order.
                    get {
                            yield return TestAttributeValuesCollectionMetadata;
                            yield return MetadataCollectionMetadata;                    }
                }
            }

            #endregion

            #region FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion subclass

            /// <summary>
            /// Supplies only the source and target kinds; everything else about converting a
            /// parameter into its reference counterpart comes from the generic base class.
            /// </summary>
            public sealed class FromGenericInputParameterToReferenceGenericInputParameterConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromGenericInputParameterToReferenceGenericInputParameterConversion>
            {
                public override AbstractObjectKind SourceKind {
                    // Both kinds are resolved through the same generic base's `Instance`
                    // singleton, so each returns one shared object per kind.
                    get { return Variables.AbstractGenericInputParameterKind<Kind>.Instance; }
                }
                public override AbstractObjectKind TargetKind {
                    get { return Variables.AbstractGenericInputParameterKind<Variables.ReferenceGenericInputParameter.Kind>.Instance; }
                }
            }
            #endregion

            #region Scope cache and entry

            /// <summary>
            /// Represents the scope cache of a <see cref="GenericInputParameter">Variables.GenericInputParameter</see>.
            /// </summary>
            private class GenericInputParameterScopeCache : AbstractGenericInputParameterScopeCache
            {
                /// <summary>
                /// Typed view of the base `owner` field; the cast holds because the constructor
                /// below only accepts a `GenericInputParameter`.
                /// </summary>
                private Variables.GenericInputParameter Owner
                {
                    get
                    {
                        return (Variables.GenericInputParameter)this.owner;
                    }
                }

                public GenericInputParameterScopeCache(Variables.GenericInputParameter owner) : base(owner)
                {

                }

                /// <summary>
                /// Adds no entries of its own; overriding and delegating keeps the base behaviour
                /// unchanged.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// A <see cref="ServiceStudio.Scope.ScopeEntry">scope entry</see> that represents a <c>Variables.GenericInputParameter</c> variable.
            /// </summary>
            private class GenericInputParameterScopeEntry : AbstractGenericInputParameterScopeEntry
            {
                /// <summary>
                /// Typed view of `OwnerObject`, valid because the constructor requires a
                /// `GenericInputParameter` owner.
                /// </summary>
                private Variables.GenericInputParameter Owner
                {
                    get
                    {
                        return (Variables.GenericInputParameter)this.OwnerObject;
                    }
                }

                public GenericInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, Variables.GenericInputParameter owner) : base(parent, context, owner)
                {

                }

                public override Icon Icon
                {
                    get
                    {
                        // A custom-event icon takes precedence; `Icon.Empty` means none applies,
                        // and the base icon is used instead.
                        var icon = GetIconForCustomEvent();
                        return icon != Model.Icon.Empty ? icon : base.Icon;
                    }
                }
                public override string ScopeTreeFolder
                {
                    get
                    {
                        // A null result from the custom-event helper means no special folder
                        // applies, so the entry falls back to the base folder.
                        return GetScopeTreeFolderForCustomEvent() ?? base.ScopeTreeFolder;
                    }
                }

            }
            #endregion
        }
    }
}
