/*
 * Describes the kind, or type-level metadata, of a reference custom widget, along with its scope
 * helpers. Constructing a kind registers it with both the custom-object and widget-factory
 * registries. It builds its tag name from a fixed prefix plus a subclass-supplied suffix and lists
 * the property and child-collection metadata used for this widget. Loading and merging create
 * instances directly, while creation inside a parent is left to subclasses. The nested scope cache
 * and scope entry add only a typed Owner view over their base classes.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.UIProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.Plugins.UI;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget {
            #region Kind

            public partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, ICustomObjectKind {
                /// <summary>
                /// Registration happens on every construction, including subclass kinds, so
                /// creating a kind has global side effects in both registries.
                /// </summary>
                public Kind() {
                    CustomObjectExtensions.RegisterKind(this);
                    WidgetFactory.Instance.RegisterKind(this);
                }

                #region Base Members

                /// <summary>
                /// A null descriptor makes MostGeneralCustomObjectKind fall back to returning this
                /// kind unchanged.
                /// </summary>
                public virtual CustomObjectDescriptor Descriptor { get { return null; } }

                /// <summary>
                /// The getter is sealed, so subclasses change the tag only by overriding
                /// ConcreteClassTagName, which is null in this base kind.
                /// </summary>
                public sealed override string TagName {
                    get {
                        return TagNameExtensions.FormatTagName("NRWebWidgets.ReferenceCustomWidget", ConcreteClassTagName);
                    }
                }

                public virtual Type ConcreteInterfaceType { get { return null; } }

                protected virtual string ConcreteClassTagName { get { return null; } }

                public bool IsReferenceObjectKind { get { return true; } }

                /// <summary>
                /// With a descriptor, the descriptor's object type is converted to a kind. Because
                /// IsReferenceObjectKind is true here, the reference conversion is the branch
                /// taken. The result is cast to ICustomObjectKind, so a conversion that returns
                /// another kind type throws InvalidCastException.
                /// </summary>
                public ICustomObjectKind MostGeneralCustomObjectKind {
                    get {
                        ICustomObjectKind customObjectKind = this;
                        if (customObjectKind != null && customObjectKind.Descriptor != null) {
                            var objectType = customObjectKind.Descriptor.GetObjectType();
                            return (ICustomObjectKind)(customObjectKind.IsReferenceObjectKind
                                ? CustomObjectExtensions.ToReferenceObjectKind(objectType)
                                : CustomObjectExtensions.ToObjectKind(objectType));
                        }
                        // Reached when Descriptor is null, as in this base kind.
                        return this;
                    }
                }

                public virtual AbstractObjectKind ReferenceObjectKind { get { return null; } }

                public override string DisplayName { get { return "CustomWidget"; } }

                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loader-created instances get the key and a null second argument, the same as
                /// merge-created ones below.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceCustomWidget(key, null);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceCustomWidget(key, null);
                }

                /// <summary>
                /// Subclasses must override this, because any call on a kind that does not override
                /// it throws.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
                    throw new InvalidOperationException("This method must be overridden");
                }

                /// <summary>
                /// Base additional data is set first, then the custom-object data. The cast
                /// requires self to implement ICustomObject, which ReferenceCustomWidget does
                /// through ICustomWidget.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ImportExtensions.SetAdditionalData((ICustomObject)self, additionalDataSetter, forReference);
                }

                public override bool AllowedInReactiveEmails { get { return true; } }

                public override string DocName {
                    get { return "CustomWidget"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.ScreenElement; }
                }

                /// <summary>
                /// The pairs are produced lazily in this fixed order, and each enumeration yields
                /// them again from the start.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create((PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind has no runtime properties, so callers get an empty sequence rather
                /// than null.
                /// </summary>
                public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Lazily yields the three child collections: custom properties, child placeholders
                /// and extended properties.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return CustomPropertiesCollectionMetadata;
                        yield return ChildPlaceholdersCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// Yields an empty sequence, so this kind offers no concrete conversions.
                /// </summary>
                public IEnumerable<IKindConversion> ConcreteConversions {
                    get {
                        yield break;
                    }
                }

                #endregion Base Members

                #region ICustomObjectKind Members

                /// <summary>
                /// Creating an instance from a descriptor always throws on this kind, whatever
                /// arguments are passed.
                /// </summary>
                AbstractObject ICustomObjectKind.CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                    throw new InvalidOperationException();
                }

                /// <summary>
                /// Lets callers holding the interface get back to this same instance as an
                /// AbstractObjectKind.
                /// </summary>
                AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind { get { return this; } }

                #endregion ICustomObjectKind Members
            }

            #endregion Kind
            private class ReferenceCustomWidgetScopeCache : AbstractReferenceTopLevelWidgetScopeCache {
                /// <summary>
                /// Casts the base field to the concrete widget type. The constructor accepts only a
                /// ReferenceCustomWidget, so the cast holds for objects built through it.
                /// </summary>
                private new ReferenceCustomWidget Owner => (ReferenceCustomWidget)owner;

                public ReferenceCustomWidgetScopeCache(ReferenceCustomWidget owner) : base(owner) {}

                /// <summary>
                /// This kind adds no scope entries of its own beyond those from the base.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class ReferenceCustomWidgetScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry {
                /// <summary>
                /// Casts OwnerObject from the base; the constructor takes a ReferenceCustomWidget
                /// as owner.
                /// </summary>
                private new ReferenceCustomWidget Owner => (ReferenceCustomWidget)OwnerObject;

                public ReferenceCustomWidgetScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceCustomWidget owner) : base(parent, context, owner) {}
            }
        }
    }
}
