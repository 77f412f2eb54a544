/*
 * Describes the reference Input Password widget kind to the model: its tag name, display name,
 * icon, help identifiers, documentation name, the six property descriptors it exposes and its one
 * child collection. The nested Kind creates ReferenceInputPassword instances from an object key
 * when loading or merging, or from a parent when one is inserted under another widget. The scope
 * cache and scope entry subclasses add nothing beyond their input-widget bases except an Owner
 * property typed to ReferenceInputPassword.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C5;
using BridaNia.Communication;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceInputPassword : AbstractReferenceInput, IInputPassword {
            public sealed partial class Kind : AbstractReferenceInputKind<Kind> {
                /// <summary>
                /// Loaded once by the static constructor and shared by every Icon call, so the
                /// image resource is converted only once.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/InputPassword.ico");
                }

                public override string TagName {
                    get { return "WebWidgets.ReferenceInputPassword"; }
                }
                
                public override string DisplayName {
                    get { return "Input Password"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                /// <summary>
                /// Loading and merging both build the widget around an existing object key, while
                /// CreateInstanceInParent builds a new one attached to the given parent; all three
                /// return a ReferenceInputPassword.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceInputPassword(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceInputPassword(key);
                }

                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
                    return new ReferenceInputPassword(parent);
                }

                public override int PropertyHelpId {
                    get { return 4025; }
                }

                public override int HelpId {
                    get { return 17073; }
                }
                
                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get { return "InputPassword"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.WebWidgets_ReferenceInputPassword; }
                }

                /// <summary>
                /// Because this is an iterator, the pairs are produced again, in this order, on
                /// each enumeration: the custom style from AbstractWidget, then width and the two
                /// margins, then effective width and effective left margin from
                /// AbstractReferenceInput. No effective top margin is listed.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.WidthPropertyDescriptor, AbstractReferenceInput.WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.MarginLeftPropertyDescriptor, AbstractReferenceInput.MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.MarginTopPropertyDescriptor, AbstractReferenceInput.MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.EffectiveWidthPropertyDescriptor, AbstractReferenceInput.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceInput.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceInput.EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are declared, and an empty sequence is returned rather
                /// than null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Only the extended-properties collection is yielded, so this widget declares no
                /// collection of child widgets.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get { yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata; }
                }
            }

            private class ReferenceInputPasswordScopeCache : AbstractReferenceInputScopeCache {
                /// <summary>
                /// Hides the base Owner with one typed to this widget; the constructor accepts only
                /// a ReferenceInputPassword, so the cast matches the object handed to the base.
                /// </summary>
                private new ReferenceInputPassword Owner {
                    get {
                        return (ReferenceInputPassword) owner;
                    }
                }

                public ReferenceInputPasswordScopeCache(ReferenceInputPassword owner) : base(owner) {}

                /// <summary>
                /// Adds no entries of its own, so the scope offered is exactly what the base input
                /// cache provides.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class ReferenceInputPasswordScopeEntry : AbstractReferenceInputScopeEntry {
                /// <summary>
                /// Reads OwnerObject and casts it; an owner that is not a ReferenceInputPassword
                /// would raise InvalidCastException here.
                /// </summary>
                private new ReferenceInputPassword Owner {
                    get {
                        return (ReferenceInputPassword) OwnerObject;
                    }
                }

                public ReferenceInputPasswordScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInputPassword owner) : base(parent, context, owner) {}
            }
        }
    }
}
