 /*
  * Defines the kind, scope classes and stored state of the referenced inline expression widget.
  * Kind tells the model how to name, show, create and place it. Loading and merging both build the
  * widget from an object key, and creating it in a parent builds it from that parent. It may sit
  * wherever the base rules allow, and also directly under a ReferenceLink. The widget holds an
  * expression value, optional example and style strings and an extended properties sequence that
  * is initialized on first insert. It also lists its collections for load, merge and expression
  * walks.
  */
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
             public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferenceInlineExpression.Kind>
             {
                 /// <summary>
                 /// The icon is loaded once, when the kind class is first used, and is shared by
                 /// every instance.
                 /// </summary>
                 private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Expression.ico");

                 /// <summary>
                 /// The tag name keeps the WebWidgets prefix, while DisplayName and DocName both
                 /// show the shorter "Expression".
                 /// </summary>
                 public override string TagName => "WebWidgets.ReferenceInlineExpression";

                 public override string DisplayName => "Expression";

                 public override Icon Icon => ReferenceInlineExpression.Kind._icon;

                 /// <summary>
                 /// Loading builds the widget from the key alone, so every field starts at its
                 /// default.
                 /// </summary>
                 protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                 {
                     return new ReferenceInlineExpression(key);
                 }

                 /// <summary>
                 /// Merging uses the same key constructor as loading.
                 /// </summary>
                 protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                 {
                     return new ReferenceInlineExpression(key);
                 }

                 /// <summary>
                 /// Creating inside a parent uses the parent constructor instead of a key.
                 /// </summary>
                 public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                 {
                     return new ReferenceInlineExpression(parent);
                 }

                 /// <summary>
                 /// Adds one exception to the base placement rule: a ReferenceLink kind is accepted
                 /// as parent even where the base check says no.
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
                 /// Only the custom style is declared as a property of this kind; the value,
                 /// example and style fields are not part of this list.
                 /// </summary>
                 public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                 {
                     get
                     {
                         yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                     }
                 }

                 /// <summary>
                 /// There are no runtime properties. The sequence is empty rather than null, so
                 /// callers can enumerate it directly.
                 /// </summary>
                 public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                 /// <summary>
                 /// The only child collection is the extended properties one.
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

             // Scope cache for the widget. Owner casts the base owner back to this widget type for
             // any entries added here.
             private class ReferenceInlineExpressionScopeCache : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
             {
                 private ReferenceInlineExpression Owner => (ReferenceInlineExpression)base.owner;

                 public ReferenceInlineExpressionScopeCache(ReferenceInlineExpression owner) : base(owner)
                 {
                 }

                 /// <summary>
                 /// Calls the base only, so the entries are exactly those of the top-level
                 /// reference widget cache.
                 /// </summary>
                 protected override void AddEntries()
                 {
                     base.AddEntries();
                 }
             }

             // Scope entry for the widget: it passes everything to its base and offers a typed
             // Owner.
             private class ReferenceInlineExpressionScopeEntry : global::ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
             {
                 private ReferenceInlineExpression Owner => (ReferenceInlineExpression)base.OwnerObject;

                 public ReferenceInlineExpressionScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceInlineExpression owner) : base(parent, context, owner)
                 {
                 }
             }
         }
     }
 }

// The members of ReferenceInlineExpression.PropertyMetadataAndSetters.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{

    using C5;
    using BridaNia.Internal.Db;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using ServiceStudio;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.ProcessWatcher;
    using ServiceStudio.Serialization;
    using ServiceStudio.UserSettings;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceInlineExpression : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInlineExpression, ILegacyWidgetWithFormatting, IInlineExpressionWidget
        {
            #region Load from source code

            /// <summary>
            /// It's a expression.
            ///
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _value;

            /// <summary>
            /// It's a string.
            ///
            /// </summary>
            private global::System.String _example;

            /// <summary>
            /// It's a string.
            ///
            /// </summary>
            private global::System.String _style;

            /// <summary>
            /// It's a sequence of @ExtendedProperty.
            ///
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            /// <summary>
            /// Metadata for @Value.
            /// </summary>
            public static readonly PropertyMetadata ValuePropertyMetadata;
            /// <summary>
            /// Metadata for @example.
            /// </summary>
            public static readonly PropertyMetadata ExamplePropertyMetadata;
            /// <summary>
            /// Metadata for @style.
            /// </summary>
            public static readonly PropertyMetadata StylePropertyMetadata;
            /// <summary>
            /// Metadata for @ExtendedProperties.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;

            #endregion

            #region Generated code (do not change)

            #region get_Example

            #endregion
            #region HasExample

            /// <summary>
            /// Indicates if the property @Example is set.
            /// </summary>
            public bool HasExample
            {
                // Null means unset; an empty string is not null, so it counts as set.
                get { return _example != null; }
            }

            #endregion
            #region get_Expression

            /// <summary>
            /// Gets the expression for the @Value property, a StringExpression
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Expression
            {
                // Returns the stored expression as it is, which is null while the field has never
                // been set.
                get
                {
                    return _value;
                }
            }

            #endregion
            #region get_Style

            #endregion
            #region HasStyle

            /// <summary>
            /// Indicates if the property @Style is set.
            /// </summary>
            public bool HasStyle
            {
                // Same rule as HasExample: only null counts as unset.
                get { return _style != null; }
            }

            #endregion

            #region get_ExtendedProperties

            #endregion
            #region ExtendedPropertiesInsert

            /// <summary>
            /// Adds the specified (ReferenceExtendedProperty) instance to the end of the @ExtendedProperties property.
            /// </summary>
            /// <param name="newItem">The new item to be added.</param>
            public void ExtendedPropertiesInsert(ReferenceExtendedProperty newItem)
            {
                // The field starts as a shared empty sequence. Initialize receives the current
                // sequence, this object and the collection metadata, and its result replaces the
                // field before the item is appended.
                _extendedProperties = Collections.Initialize(_extendedProperties, this, ExtendedPropertiesCollectionMetadata);
                _extendedProperties.Add(newItem).AndCheckResult();
            }

            #endregion
            #region ExtendedPropertiesRemove

            /// <summary>
            /// The removal interface for @ChildElements members of the @ExtendedProperties property.
            /// </summary>

            /// <param name="indexInParent">The index in the parent where the child should be removed from.</param>
            void ExtendedPropertiesRemove(int indexInParent)
            {
                // Unlike the two inserts, removal does not call Initialize first, so it acts on
                // whatever sequence the field holds. indexInParent must be a valid position in
                // that sequence.
                _extendedProperties.RemoveAt(indexInParent);
            }

            #endregion
            #region ExtendedPropertiesInsertAt

            /// <summary>
            /// Inserts the specified (ReferenceExtendedProperty) instance to the specified location in the @ChildElements member of the @ExtendedProperties property.
            /// </summary>
            /// <param name="newItem">The new item to be added.</param>
            /// <param name="index">The specified index to insert the value.</param>
            public void ExtendedPropertiesInsertAt(int index, ReferenceExtendedProperty newItem)
            {
                // Same initialization as ExtendedPropertiesInsert, but the item goes at index
                // instead of at the end.
                _extendedProperties = Collections.Initialize(_extendedProperties, this, ExtendedPropertiesCollectionMetadata);
                _extendedProperties.Insert(index, newItem);
            }

            #endregion

            #region CollectionMetadatas

            /// <summary>
            /// The metadata collection for this object.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatas
            {
                // Yields three collections in a fixed order: text resources first, then extended
                // properties, then the value expression collection.
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ValueCollectionMetadata;
                }
            }

            /// <summary>
            /// The metadata collection for the expressions of this object.
            /// </summary>
            public static IEnumerable<CollectionMetadata> ExpressionCollectionMetadatas
            {
                // Only the value collection holds expressions, so expression walks see just that
                // one.
                get
                {
                    yield return ValueCollectionMetadata;
                }
            }

            /// <summary>
            /// The metadata collection for the given element type, on load from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnLoadSource<T>()
            {
                // Intermediate objects and reference elements both get only the extended
                // properties collection. Any other type goes to the shared check and yields
                // nothing, and as an iterator the check runs only on enumeration.
                if (typeof(T) == typeof(IIntermediateObject))
                    yield return ExtendedPropertiesCollectionMetadata;
                else if (typeof(T) == typeof(IReferenceElement))
                    yield return ExtendedPropertiesCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }

            /// <summary>
            /// The metadata collection for the given element type, on merge from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnMergeSource<T>()
            {
                // Merge uses the same mapping by element type as load from source.
                if (typeof(T) == typeof(IIntermediateObject))
                    yield return ExtendedPropertiesCollectionMetadata;
                else if (typeof(T) == typeof(IReferenceElement))
                    yield return ExtendedPropertiesCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(T));
            }

            #endregion

            #endregion

        }
    }
}
