/*
 * Describes a text widget that sits under reference top-level widget parents, and the scope
 * helpers that go with it. The nested Kind returns fixed metadata: tag, display name, icon, help
 * ids, doc name and unit class. It creates instances from an object key (when loading or merging)
 * or inside a given parent. It also declares one style property and one child collection. The
 * scope cache and scope entry subclasses only narrow their owner to ReferenceText and leave all
 * other work to the base classes.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
namespace ServiceStudio {
    namespace Model {
        public static partial class WebWidgets {
            public sealed partial class ReferenceText : WebWidgets.AbstractReferenceTopLevelWidget {
                public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceText.Kind> {
                    /// <summary>
                    /// Built once in the static initializer, so every call to the Icon getter
                    /// returns this same object.
                    /// </summary>
                    private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Text.ico");

                    public override string TagName{
                        get {
                            return "WebWidgets.ReferenceText";
                        }
                    }
                    
                    public override string DisplayName{
                        get {
                            return "Text";
                        }
                    }
                    
                    public override Icon Icon{
                        get {
                            return _icon;
                        }
                    }

                    /// <summary>
                    /// Loading and merging both build the object from its key in the same way, so
                    /// the two paths produce the same kind of instance.
                    /// </summary>
                    protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                        return new ReferenceText(key);
                    }

                    protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                        return new ReferenceText(key);
                    }

                    /// <summary>
                    /// Unlike the key-based factories, this one builds the widget through the
                    /// parent-taking constructor.
                    /// </summary>
                    public override WebWidgets.AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent) {
                        return new ReferenceText(parent);
                    }

                    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                        // Widens the base rule. The widget is allowed wherever the base kind
                        // allows it, and also directly under a ReferenceLink. For example, a
                        // parent kind equal to the ReferenceLink Instance returns true even when
                        // the base check returns false.
                        return base.IsAllowedInKind(parentKind) || parentKind == WebWidgets.ReferenceLink.Kind.Instance;
                    }
                    
                    public override int PropertyHelpId{
                        get {
                            return 17064;
                        }
                    }

                    public override int HelpId {
                        get {
                            return 17070;
                        }
                    }

                    public override string DocName {
                        get {
                            return "Text";
                        }
                    }

                    public override SoftwareUnitClass SoftwareUnitClass {
                        get {
                            return SoftwareUnitClass.WidgetsReferenceRows;
                        }
                    }

                    /// <summary>
                    /// Yields exactly one pair, the custom style descriptor with its metadata. Both
                    /// come from AbstractWidget, so this property is defined there rather than
                    /// here.
                    /// </summary>
                    public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                        get {
                            yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// Returns an empty sequence rather than null, so callers can enumerate it with
                    /// no null check.
                    /// </summary>
                    public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                        get {
                            return Enumerable.Empty<Triplet<string, bool, string>>();
                        }
                    }

                    /// <summary>
                    /// The extended properties collection is the only child collection this kind
                    /// declares.
                    /// </summary>
                    public override IEnumerable<CollectionMetadata> Children {
                        get {
                            yield return ReferenceText.ExtendedPropertiesCollectionMetadata;
                        }
                    }
                }

                private class ReferenceTextScopeCache : WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache {
                    private WebWidgets.ReferenceText Owner {
                        get {
                            // The cast cannot fail for instances built by this class, because its
                            // constructor only accepts a ReferenceText.
                            return (WebWidgets.ReferenceText) owner;
                        }
                    }

                    public ReferenceTextScopeCache (WebWidgets.ReferenceText owner) : base (owner) {
                    }

                    /// <summary>
                    /// Adds nothing beyond the base entries, so this widget brings no scope entries
                    /// of its own.
                    /// </summary>
                    protected override void AddEntries () {
                        base.AddEntries ();
                    }
                }

                private class ReferenceTextScopeEntry : WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry {
                    private WebWidgets.ReferenceText Owner {
                        get {
                            // The cast cannot fail for instances built by this class, because its
                            // constructor requires a ReferenceText owner.
                            return (WebWidgets.ReferenceText) OwnerObject;
                        }
                    }

                    public ReferenceTextScopeEntry (ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.ReferenceText owner) : base (parent, context, owner) {
                    }
                }
            }
        }
    }
}
