 using System.Linq;
 using ServiceStudio.Model.Interfaces;
 using ServiceStudio.Model.PropertyDescriptors;
 using BridaNia.RuntimeCommon;
 using ServiceStudio.Commands;
 using ServiceStudio.Import;
 using ServiceStudio.Serialization;
 using ServiceStudio.WeakReferences;
 using Interfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
 using ServiceStudio.Expressions;
 using ServiceStudio.CopyPaste;
 using global::ServiceStudio.Scope;
 using System.Collections.Generic;

 namespace ServiceStudio.Model
 {
     public static partial class WebWidgets
     {
         public sealed partial class ReferenceInlineExpression : AbstractReferenceTopLevelWidget,
             BridaNia.Model.UI.IWidgetSignature,
             BridaNia.Model.IObjectSignature,
             BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
             BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature,
             ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInlineExpression,
             ServiceStudio.Model.Interfaces.IHtmlElementWidget,
             ServiceStudio.Model.Interfaces.IWidget,
             ServiceStudio.Model.Interfaces.IContentObject,
             ServiceStudio.Model.Interfaces.IObject,
             ServiceStudio.Undo.ITrackableObject,
             ServiceStudio.Serialization.ISSSerializable,
             ServiceStudio.WeakReferences.IObjectWithIdentifier,
             ServiceStudio.Serialization.IXmlSerializable,
             ServiceStudio.Commands.ICommandTarget,
             ServiceStudio.Import.IImportTarget,
             ServiceStudio.CopyPaste.IPasteTarget,
             ServiceStudio.DragDrop.IDropTarget,
             ServiceStudio.DragDrop.IDraggableObject,
             ServiceStudio.PluginAPI.DragDrop.IDraggableType,
             ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
             ServiceStudio.Model.HtmlModel.IHtmlElement,
             ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
             ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
             ServiceStudio.Model.Interfaces.IInlineExpressionWidget,
             ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
             ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
             ServiceStudio.Model.Interfaces.IServerWidget,
             ServiceStudio.Model.Interfaces.IAbstractWebWidget
         {
             // This kind holds the designer metadata for the expression widget: tag, display name,
             // icon, help ids, allowed parents and editable properties.
             public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferenceInlineExpression.Kind>
             {
                 /// <summary>
                 /// The icon is loaded once per process and shared by every instance of this kind.
                 /// </summary>
                 private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Expression.ico");

                 /// <summary>
                 /// The tag name identifies this widget type by name, so changing it affects
                 /// anything that looks the type up by this string.
                 /// </summary>
                 public override string TagName => "WebWidgets.ReferenceInlineExpression";

                 public override string DisplayName => "Expression";

                 public override Icon Icon => ReferenceInlineExpression.Kind._icon;

                 /// <summary>
                 /// Loading and merging both build the widget from an existing object key. Creating
                 /// in a parent builds it from the parent instead.
                 /// </summary>
                 protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                 {
                     return new ReferenceInlineExpression(key);
                 }

                 protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                 {
                     return new ReferenceInlineExpression(key);
                 }

                 public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                 {
                     return new ReferenceInlineExpression(parent);
                 }

                 /// <summary>
                 /// An expression may go wherever the base kind allows, and also directly inside a
                 /// link. That extra case is checked against the single shared link kind instance.
                 /// </summary>
                 public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                 {
                     return base.IsAllowedInKind(parentKind) || parentKind == AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>.Instance;
                 }

                 public override int PropertyHelpId => 4020;

                 public override int HelpId => 17071;

                 public override bool IsSoftwareUnit => true;

                 public override string DocName => "Expression";

                 public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceInlineExpression;

                 /// <summary>
                 /// Custom style is the only property this kind shows in the property editor.
                 /// </summary>
                 public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                 {
                     get
                     {
                         yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                     }
                 }

                 /// <summary>
                 /// The widget has no runtime properties, so this always returns an empty sequence.
                 /// </summary>
                 public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                 /// <summary>
                 /// Extended properties is the only child collection this kind declares.
                 /// </summary>
                 public override IEnumerable<CollectionMetadata> Children
                 {
                     get
                     {
                         yield return ReferenceInlineExpression.ExtendedPropertiesCollectionMetadata;
                         yield break;
                     }
                 }
             }           

             // The scope cache adds no entries of its own. It keeps only what the base top-level
             // widget cache adds.
             private class ReferenceInlineExpressionScopeCache : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
             {
                 /// <summary>
                 /// This cast holds because the constructor only accepts a
                 /// ReferenceInlineExpression as the owner.
                 /// </summary>
                 private ReferenceInlineExpression Owner => (ReferenceInlineExpression)base.owner;

                 public ReferenceInlineExpressionScopeCache(ReferenceInlineExpression owner) : base(owner)
                 {
                 }

                 protected override void AddEntries()
                 {
                     base.AddEntries();
                 }
             }

             private class ReferenceInlineExpressionScopeEntry : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
             {
                 /// <summary>
                 /// This cast relies on the constructor receiving a ReferenceInlineExpression as
                 /// the owner.
                 /// </summary>
                 private ReferenceInlineExpression Owner => (ReferenceInlineExpression)base.OwnerObject;

                 public ReferenceInlineExpressionScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInlineExpression owner) : base(parent, context, owner)
                 {
                 }
             }
         }
     }
 }
