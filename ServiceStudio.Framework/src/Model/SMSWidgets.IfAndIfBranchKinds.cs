/*
 * Defines, inside the static SMSWidgets container, parts of the Text, AbstractTopLevelWidget,
 * IfBranch and If widget classes. Each nested Kind class is the type-level description of its
 * widget: tag, display and doc names, icon, help id, software unit class, the editable properties
 * with their metadata, and factory methods that build instances from an object key or a parent. An
 * IfBranch kind is accepted only under the If kind, and If exposes a condition property as its
 * default. The scope cache and scope entry classes add no entries of their own; they pass
 * construction to their bases and cast the stored owner back to the concrete widget type. Text
 * builds its property list once and shares it across all instances.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.SOAP.Introspection;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using ServiceStudio.Undo;

    #pragma warning disable 1591

    public static partial class SMSWidgets {
        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget, IWidgetWithEditableText {
            /// <summary>
            /// Static, so every Text instance shares these lists; they are filled only inside the
            /// locked PropertyCollection getter.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            
            /// <summary>
            /// Builds the list lazily on first read and returns that same List instance on every
            /// later read. The lock on the Text type object keeps two threads from both seeing null
            /// and building separate lists. Inherited entries go in first and type-specific entries
            /// after them, then the combined list is passed to CustomizePropertiesOrder before it
            /// is cached.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
				get
				{
                    lock (typeof(Text))
                    {
                        // This must run before the AddRange below, because List.AddRange throws
                        // ArgumentNullException on a null collection.
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Runs only once, on the first build, so any reordering it applies is
                            // kept in the cached list for every caller.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Explicit interface members route generic text editing to the Value property and its
            /// descriptor, so a write through IWidgetWithEditableText.Text sets Value.
            /// </summary>
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IWidgetWithEditableText.TextPropertyDescriptor => ValuePropertyDescriptor;
            string IWidgetWithEditableText.Text { get => Value; set => Value = value; }
        }

        public abstract partial class AbstractTopLevelWidget : AbstractSMSWidget {

            /// <summary>
            /// Top-level scope cache; AddEntries defers to the base, so it contributes no entries
            /// beyond those the base adds.
            /// </summary>
            protected class AbstractTopLevelWidgetScopeCache : AbstractSMSWidgetScopeCache {

                /// <summary>
                /// Casts the base class's owner reference, which the constructor receives as an
                /// AbstractTopLevelWidget.
                /// </summary>
                AbstractTopLevelWidget Owner => (AbstractTopLevelWidget)owner;

                public AbstractTopLevelWidgetScopeCache(AbstractTopLevelWidget owner): base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry whose parent, context and owner are all stored by the base constructor;
            /// Owner reads OwnerObject back as the concrete type.
            /// </summary>
            protected class AbstractTopLevelWidgetScopeEntry : AbstractSMSWidgetScopeEntry {
                AbstractTopLevelWidget Owner => (AbstractTopLevelWidget)OwnerObject;

                public AbstractTopLevelWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTopLevelWidget owner)
                : base(parent, context, owner) { }
            }
        }


        public sealed partial class IfBranch : AbstractSMSWidget, ITopLevelSMSWidgetParent, IIfBranchWidget{

            public new sealed partial class Kind: AbstractSMSWidgetKind<IfBranch.Kind>
            {
                /// <summary>
                /// Loaded once by the static constructor below and returned by every IfBranch
                /// kind's Icon getter.
                /// </summary>
                private static readonly Icon _icon;
                public sealed override string TagName
                {
                    get
                    {
                        return "SMSWidgets.IfBranch";
                    }
                }

                public sealed override string DisplayName
                {
                    get
                    {
                        return "IfBranch";
                    }
                }

                public sealed override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Loading from storage and merging produce the same result: a new IfBranch built
                /// from the given key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new IfBranch(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new IfBranch(key);
                }

                /// <summary>
                /// Both conditions must hold: the base rule and a reference match against the
                /// singleton If kind. Any other parent, including other top-level widget kinds,
                /// yields false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTopLevelWidgetKind<If.Kind>.Instance;
                }
                protected override bool DisallowImportFromIfRoot => true;

                /// <summary>
                /// Same value as the If kind's HelpId, so both kinds return the same help id.
                /// </summary>
                public sealed override int HelpId
                {
                    get
                    {
                        return 5029;
                    }
                }

                public sealed override string DocName
                {
                    get
                    {
                        return "IfBranch";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.SMS_IfBranch;
                    }
                }

                /// <summary>
                /// Only the custom style property is editable on a branch; the branch has no
                /// condition of its own.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                public sealed override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// Yields the metadata collection first and then the child widgets collection,
                /// which is where the branch's content widgets live.
                /// </summary>
                public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }

                /// <summary>
                /// Runs once per type before first use of the kind, filling the readonly icon
                /// field.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
                }
            }

            private class IfBranchScopeCache : AbstractSMSWidgetScopeCache {

                IfBranch Owner => (IfBranch)owner;

                public IfBranchScopeCache(IfBranch owner): base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class IfBranchScopeEntry : AbstractSMSWidgetScopeEntry {
                IfBranch Owner => (IfBranch)OwnerObject;

                public IfBranchScopeEntry(ScopeEntry parent, AbstractObject context, IfBranch owner)
                : base(parent, context, owner) { }
            }
        }
        
        public sealed partial class If : AbstractTopLevelWidget, IIfWidget {

            public new sealed partial class Kind: AbstractTopLevelWidgetKind<If.Kind>
            {
                /// <summary>
                /// Filled by this kind's static constructor.
                /// </summary>
                private static readonly Icon _icon;
                public sealed override string TagName
                {
                    get
                    {
                        return "SMSWidgets.If";
                    }
                }

                public sealed override string DisplayName
                {
                    get
                    {
                        return "If";
                    }
                }

                public sealed override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// As with IfBranch, both the loader and merge paths build a new If from the key.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new If(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new If(key);
                }

                /// <summary>
                /// Unlike the key-based factories, this builds the widget attached to the supplied
                /// parent and returns it typed as a top-level widget.
                /// </summary>
                public override SMSWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<SMSWidgets.AbstractTopLevelWidget> parent)
                {
                    return new If(parent);
                }

                public sealed override int HelpId
                {
                    get
                    {
                        return 5029;
                    }
                }

                public sealed override string DocName
                {
                    get
                    {
                        return "IfWidget";
                    }
                }

                /// <summary>
                /// Condition is the property this kind reports as its default.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
                {
                    get
                    {
                        return ConditionPropertyDescriptor;
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.SMS_If;
                    }
                }
                
                /// <summary>
                /// Yields three properties in a fixed order: custom style, condition and design
                /// mode. Anything listing properties from this sequence sees them in that order.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ConditionPropertyDescriptor, ConditionPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DesignModePropertyDescriptor, DesignModePropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties; an empty sequence is returned.
                /// </summary>
                public sealed override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Uses the same image path as the IfBranch kind but loads its own Icon instance.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
                }
            }

            /// <summary>
            /// Derives from the top-level cache, so AddEntries passes through both base layers
            /// without adding If-specific entries.
            /// </summary>
            private class IfScopeCache : AbstractTopLevelWidgetScopeCache {

                If Owner => (If)owner;

                public IfScopeCache(If owner): base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Builds on the top-level scope entry; the Owner cast assumes OwnerObject is the If
            /// given to the constructor.
            /// </summary>
            private class IfScopeEntry : AbstractTopLevelWidgetScopeEntry {
                If Owner => (If)OwnerObject;

                public IfScopeEntry(ScopeEntry parent, AbstractObject context, If owner)
                : base(parent, context, owner) { }
            }
        }
    }

    #pragma warning restore 1591
    
}
