/*
 * Describes the Icon widget type to the model: its editable properties, runtime properties, child
 * collections and icon image. The nested Kind class holds this metadata for all Icon widgets. The
 * scope cache and scope entry subclasses narrow Owner to Icon and rely on the base classes for all
 * scope behaviour.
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
    public sealed partial class Icon : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget {
        public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.Icon.Kind> {

            /// <summary>
            /// Yields three pairs lazily in a fixed order: the shared custom style, then Source,
            /// then CustomLabel.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Icon.SourcePropertyDescriptor, TutorialWidgets.Icon.SourcePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Icon.CustomLabelPropertyDescriptor, TutorialWidgets.Icon.CustomLabelPropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties; an empty sequence is returned instead of null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, String>> RuntimeProperties {
                get { return Enumerable.Empty<Triplet<string, bool, String>>(); }
            }

            /// <summary>
            /// Only the metadata collection shared with non-reference widgets; this kind yields no
            /// other child collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Runs once before Kind is first used and loads the icon from the Image.ico resource
            /// path.
            /// </summary>
            static Kind() {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Image.ico");
            }
        }

        private class IconScopeCache : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache {
            /// <summary>
            /// Returns the stored owner cast to Icon, which throws if that object is a different
            /// type.
            /// </summary>
            private new TutorialWidgets.Icon Owner {
                get { return ((TutorialWidgets.Icon) (this.owner)); }
            }

            public IconScopeCache(TutorialWidgets.Icon owner) : base(owner) {
            }

            /// <summary>
            /// Adds only the base entries and no Icon-specific ones.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class IconScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
            /// <summary>
            /// Reads the owner from OwnerObject and casts it to Icon.
            /// </summary>
            private new TutorialWidgets.Icon Owner {
                get { return ((TutorialWidgets.Icon) (this.OwnerObject)); }
            }

            /// <summary>
            /// Hands parent, context and owner straight to the base entry unchanged.
            /// </summary>
            public IconScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, TutorialWidgets.Icon owner) : base(parent, context, owner) {
            }
        }
    }
}
}
