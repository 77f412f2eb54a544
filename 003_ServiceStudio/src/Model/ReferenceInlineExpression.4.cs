using System.Collections.Generic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Reference inline expression; its only collection is the extended properties.
        /// </summary>
        public sealed partial class ReferenceInlineExpression : AbstractReferenceTopLevelWidget, IInlineExpression
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                private Kind()
                    : base("ReferenceInlineExpression", RenderKind.Web)
                {
                    // This registers only the collection. The loop that follows runs zero times
                    // because no properties are yielded.
                    RegisterExtendedPropertiesCollectionMetadata(ExtendedPropertiesCollectionMetadata, false);
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }

                /// <summary>
                /// Yields an empty sequence, so this kind declares no style or layout properties,
                /// not even the custom style the other kinds register.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        yield break;
                    }
                }
            }
        }
    }
}

// The members of ReferenceInlineExpression.3.cs that build here (that file is left out: the rest of it belongs to another generator design).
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
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties;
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
                get { return _example != null; }
            }

            #endregion
            #region get_Expression

            /// <summary>
            /// Gets the expression for the @Value property, a StringExpression
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Expression
            {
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
                // Collections.Initialize is called and its result stored back before every add, so
                // the add works on whatever sequence it returns for this owner and metadata.
                _extendedProperties = Collections.Initialize(_extendedProperties, this, ExtendedPropertiesCollectionMetadata);
                // AndCheckResult is applied to the result of Add, so an add whose result fails
                // that check does not pass unnoticed.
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
                // Unlike the insert methods, this does not call Collections.Initialize first and
                // works directly on the current sequence; the index must be within its range or
                // RemoveAt throws.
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
                // Same step as in ExtendedPropertiesInsert: the sequence is passed through
                // Collections.Initialize before it is changed.
                _extendedProperties = Collections.Initialize(_extendedProperties, this, ExtendedPropertiesCollectionMetadata);
                // Index is a position in the current sequence; inserting at Count appends, like
                // ExtendedPropertiesInsert.
                _extendedProperties.Insert(index, newItem);
            }

            #endregion

            #region CollectionMetadatas

            /// <summary>
            /// The metadata collection for this object.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatas
            {
                get
                {
                    // Order matters to anything that walks these in turn: text resources first,
                    // then the extended properties, then the value expression.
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
                get
                {
                    // Value is the only expression-bearing collection listed for this widget.
                    yield return ValueCollectionMetadata;
                }
            }

            /// <summary>
            /// The metadata collection for the given element type, on load from source.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionMetadatasOnLoadSource<T>()
            {
                // Only intermediate objects and reference elements load the extended properties.
                // Any other T yields nothing and is passed to the type check instead.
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
                // Merge follows the same type rule as load, so the two must be kept in step when
                // one changes.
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
