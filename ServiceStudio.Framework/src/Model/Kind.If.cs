/*
 * Describes the If widget type to the model: its tag name, display name, icon, editable
 * properties, child collections and the factories that build new If widgets. The nested Kind class
 * holds this type-level metadata, and one Kind serves every If instance. The load, merge and
 * insert-into-parent paths each return a fresh widget. The scope cache and scope entry subclasses
 * only narrow Owner to If and pass their arguments on to the base classes, adding no scope data of
 * their own.
 */
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using static ServiceStudio.Runtime;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ServiceStudio.Model.HtmlModel;
using System.Collections;
using ServiceStudio.Commands;


namespace ServiceStudio.Model {
public static partial class TutorialWidgets {
    public sealed partial class If : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IIfWidget, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode {
        public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.If.Kind> {
            /// <summary>
            /// Set once by the static constructor and returned by Icon, so every If shares this one
            /// icon object.
            /// </summary>
            private static readonly Model.Icon _icon;
            public override String TagName {
                get { return "TutorialWidgets.If"; }
            }

            public override String DisplayName {
                get { return "If"; }
            }

            public override ServiceStudio.Model.Icon Icon {
                get { return _icon; }
            }

            /// <summary>
            /// Always true, so If widgets are left out of automatically generated documentation.
            /// </summary>
            public override Boolean ExcludeFromAutoDoc {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both build the widget from an existing object key, while
            /// CreateInstanceInParent builds it from a parent; every call returns a new If.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new TutorialWidgets.If(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new TutorialWidgets.If(key);
            }

            public override TutorialWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) {
                return new TutorialWidgets.If(parent);
            }

            /// <summary>
            /// Condition is the kind's default property, and it is also the second pair yielded by
            /// Properties.
            /// </summary>
            public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
                get { return TutorialWidgets.If.ConditionPropertyDescriptor; }
            }

            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.IfWidget; }
            }

            /// <summary>
            /// Yields the pairs lazily in a fixed order: the shared custom style first, then
            /// Condition, then DesignMode; each enumeration yields the same three pairs again.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.If.ConditionPropertyDescriptor, TutorialWidgets.If.ConditionPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.If.DesignModePropertyDescriptor, TutorialWidgets.If.DesignModePropertyMetadata);
                }
            }

            /// <summary>
            /// The kind declares no runtime properties, and callers get an empty sequence rather
            /// than null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, String>> RuntimeProperties {
                get { return Enumerable.Empty<Triplet<string, bool, String>>(); }
            }

            /// <summary>
            /// Two child collections, in order: the metadata collection shared with non-reference
            /// widgets, then this widget's branches.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return TutorialWidgets.If.BranchesCollectionMetadata;
                }
            }

            /// <summary>
            /// Runs once, before Kind is first used, so _icon is already set whenever Icon is read.
            /// </summary>
            static Kind() {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
            }
        }

        private class IfScopeCache : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache {
            /// <summary>
            /// Hides the base Owner and returns the stored owner cast to If; the cast throws
            /// InvalidCastException if that object is not an If.
            /// </summary>
            private new TutorialWidgets.If Owner {
                get { return ((TutorialWidgets.If) (this.owner)); }
            }

            public IfScopeCache(TutorialWidgets.If owner) : base(owner) {
            }

            /// <summary>
            /// Adds only the base class entries; there are no If-specific scope entries.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class IfScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
            private new TutorialWidgets.If Owner {
                // Narrows the owner as IfScopeCache does, but reads it from OwnerObject.
                get { return ((TutorialWidgets.If) (this.OwnerObject)); }
            }

            public IfScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, TutorialWidgets.If owner) : base(parent, context, owner) {
            }
        }

    }

}
}
