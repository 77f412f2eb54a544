/*
 * Supplies the type-level metadata and scope helpers for an inline expression screen widget, as
 * part of a partial class. The nested Kind object reports the widget's tag, display and
 * documentation names, icon and help id. It also says how new instances are built, under which
 * parent kinds the widget may sit, and which properties and child collections it exposes. The
 * scope cache and scope entry classes pass their arguments to the top-level widget base classes
 * and add a typed Owner accessor. IfBranch appears here only with its base class and interfaces,
 * with no members.
 */
namespace ServiceStudio.Model {
    using ServiceStudio.Common;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.FrameworkExtensions;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.PropertyDescriptors;
    using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
    using ServiceStudio.Model.Interfaces;
    using RuntimeCommon = BridaNia.RuntimeCommon;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using C5;
    
    public static partial class SMSWidgets {
        
        public sealed partial class IfBranch : AbstractSMSWidget, ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IIfBranchWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IExpandableWidget {
        }
        
        public sealed partial class InlineExpression : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName {
            
            #region Declarations
            public sealed partial class Kind : SMSWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.SMSWidgets.InlineExpression.Kind> {
                /// <summary>
                /// Shared by every Kind instance and set once by the static constructor, so the
                /// Icon getter never loads the image again.
                /// </summary>
                private static readonly Icon _icon;
                
                /// <summary>
                /// Fixed tag string for this kind, spelled as the namespace-qualified widget name.
                /// </summary>
                public override string TagName {
                    get {
                        return "SMSWidgets.InlineExpression";
                    }
                }
                
                /// <summary>
                /// Name shown for this kind; DocName returns the same text.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "Expression";
                    }
                }
                
                /// <summary>
                /// Returns the cached static icon rather than building a new one on each call.
                /// </summary>
                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }
                
                /// <summary>
                /// The loader and merge paths both rebuild the widget from its object key alone, so
                /// they produce the same kind of object.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new SMSWidgets.InlineExpression(key);
                }
                
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new SMSWidgets.InlineExpression(key);
                }
                
                /// <summary>
                /// The cast on null makes the compiler pick the constructor overload whose second
                /// parameter is a string, giving a new widget under the parent with a null string
                /// argument.
                /// </summary>
                public override SMSWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<SMSWidgets.AbstractTopLevelWidget> parent) {
                    return new SMSWidgets.InlineExpression(parent, (string)null);
                }
                
                /// <summary>
                /// Accepts any parent the base rule allows, and also accepts the Paragraph kind
                /// singleton by reference identity. For example, when the parent kind is the
                /// Paragraph singleton, this returns true even if the base check returns false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return (base.IsAllowedInKind(parentKind) 
                                || object.ReferenceEquals(parentKind, SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.Paragraph.Kind>.Instance));
                }
                
                /// <summary>
                /// Constant help identifier for this kind.
                /// </summary>
                public override int HelpId {
                    get {
                        return 5020;
                    }
                }
                
                /// <summary>
                /// Documentation name, identical to DisplayName.
                /// </summary>
                public override string DocName {
                    get {
                        return "Expression";
                    }
                }
                
                /// <summary>
                /// Sealed so subclasses cannot change it; the Value property is the default
                /// property for this kind.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind {
                    get {
                        return SMSWidgets.InlineExpression.ValuePropertyDescriptor;
                    }
                }
                
                /// <summary>
                /// Classifies the widget as a screen widget unit.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.SCREEN_WIDGET;
                    }
                }
                
                /// <summary>
                /// Yields four descriptor and metadata pairs lazily, always in the order custom
                /// style, name, value, example. Each new enumeration yields the same four pairs
                /// again.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSWidgets.InlineExpression.NamePropertyDescriptor, SMSWidgets.InlineExpression.NamePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSWidgets.InlineExpression.ValuePropertyDescriptor, SMSWidgets.InlineExpression.ValuePropertyMetadata);
                        yield return RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(SMSWidgets.InlineExpression.ExamplePropertyDescriptor, SMSWidgets.InlineExpression.ExamplePropertyMetadata);
                    }
                }
                
                /// <summary>
                /// No runtime properties: the result is always an empty sequence, never null.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<RuntimeCommon.Triplet<String, Boolean, String>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<RuntimeCommon.Triplet<System.String, System.Boolean, System.String>>();
                    }
                }
                
                /// <summary>
                /// The metadata collection, inherited from the non-reference widget base, is the
                /// one child collection yielded.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }
                
                public Kind() {
                }
                
                /// <summary>
                /// Runs before the first use of any static member, so _icon is set before Icon can
                /// be read.
                /// </summary>
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Expression.ico");
                }
            }
            /// <summary>
            /// Scope cache bound to one InlineExpression; all caching behaviour comes from the
            /// top-level widget base.
            /// </summary>
            private class InlineExpressionScopeCache : ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache {
                
                /// <summary>
                /// Casts the base owner field back to InlineExpression; it depends on the owner
                /// passed to the constructor, which is typed as InlineExpression.
                /// </summary>
                private SMSWidgets.InlineExpression Owner {
                    get {
                        return ((SMSWidgets.InlineExpression)(this.owner));
                    }
                }
                
                public InlineExpressionScopeCache(SMSWidgets.InlineExpression owner) : 
                        base(owner) {
                }
                
                /// <summary>
                /// Adds only the entries that the base class adds; this widget contributes none of
                /// its own.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Scope entry whose owner object is an InlineExpression; the parent entry and context
            /// are passed straight to the base.
            /// </summary>
            private class InlineExpressionScopeEntry : ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry {
                
                /// <summary>
                /// Typed view of OwnerObject; the cast relies on the owner given to the
                /// constructor.
                /// </summary>
                private SMSWidgets.InlineExpression Owner {
                    get {
                        return ((SMSWidgets.InlineExpression)(this.OwnerObject));
                    }
                }
                
                public InlineExpressionScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SMSWidgets.InlineExpression owner) : 
                        base(parent, context, owner) {
                }
            }
            #endregion
        }
    }
}
