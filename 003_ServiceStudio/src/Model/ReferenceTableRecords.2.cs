using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecords : AbstractReferenceTable, ITableRecords
        {
            #region Properties

            /// <summary>
            /// Hides the base member, so code holding this object as AbstractReferenceTable reaches
            /// the base property, not this field. The same applies to the other members declared
            /// with new.
            /// </summary>
            public new AbstractExpression LineCount
            {
                get => _lineCount;
                set => _lineCount = value;
            }
            private AbstractExpression _lineCount;
            /// <summary>
            /// ShowHeader has no property here. Only ShowHeaderPropertyMetadata reads and writes
            /// this field, and it starts false.
            /// </summary>
            private bool _showHeader = false;
            private string _style;
            private string _headerStyle;
            private string _oddLineStyle;
            private string _evenLineStyle;
            private DesignMode _designMode;
            /// <summary>
            /// Starts null and is meant to be assigned once. Read HeaderRow before assuming a
            /// header row exists.
            /// </summary>
            ReferenceTableRecordsHeaderRow _headerRow = null;
            /// <summary>
            /// Starts null and, like the header row, is meant to be assigned once.
            /// </summary>
            ReferenceTableRecordsDataRow _dataRow = null;
            #endregion

            #region PropertyMetadata
            /// <summary>
            /// The setter uses 'as', so a value of any other type stores null instead of throwing.
            /// The default value is null.
            /// </summary>
            public static PropertyMetadata LineCountPropertyMetadata = new PropertyMetadata(o => o.LineCount, (o, val) => o.LineCount = val as AbstractExpression, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// The cast unboxes directly, so passing null or a non-bool value throws. This differs
            /// from the 'as' setters on the string properties. The default value matches the
            /// field's initial value of false.
            /// </summary>
            public static PropertyMetadata ShowHeaderPropertyMetadata = new PropertyMetadata(o => o._showHeader, (o, val) => o._showHeader = (bool)val, false, _ => false, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// A non-string value becomes null through 'as'. The default value is null, as it is
            /// for the other style properties.
            /// </summary>
            public static PropertyMetadata StylePropertyMetadata = new PropertyMetadata(o => o.Style, (o, val) => o.Style = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            public static PropertyMetadata HeaderStylePropertyMetadata = new PropertyMetadata(o => o.HeaderStyle, (o, val) => o.HeaderStyle = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            public static PropertyMetadata OddLineStylePropertyMetadata = new PropertyMetadata(o => o.OddLineStyle, (o, val) => o.OddLineStyle = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            public static PropertyMetadata EvenLineStylePropertyMetadata = new PropertyMetadata(o => o.EvenLineStyle, (o, val) => o.EvenLineStyle = val as String, false, o => default(object), true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// The cast throws on null or on a value that is not a DesignMode. The default value is
            /// read from the instance, so it can differ between objects.
            /// </summary>
            public static PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata(o => o.DesignMode, (o, val) => o.DesignMode = (DesignMode)val, false, o => ((ReferenceTableRecords)o).DesignModeDefaultValue, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            #endregion

            #region CollectionMetadata
            /// <summary>
            /// The order here fixes the order in which callers visit the child collections.
            /// LineCount is listed here and again as the only expression collection.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> AllCollectionsMetadata { get { yield return TextResourcesCollectionMetadata; yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return LineCountCollectionMetadata; } }
            public static new IEnumerable<CollectionMetadata> ExpressionCollectionsMetadata { get { yield return LineCountCollectionMetadata; } }
            /// <summary>
            /// Matches by exact type equality, not by assignability. A derived class or other
            /// implementer of a listed interface gets no match here. Because this is an iterator,
            /// nothing runs until enumeration starts.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> Collections<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject also yields ExtendedProperties, placed before the rows.
                // IReferenceElement does the same further down.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched and the caller enumerates to the end. Adding
                // a type above changes which types reach this check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Covers fewer types than Collections. Each branch exits after its own yields, as in
            /// Collections.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> DataCollectionsMetadata<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                // For IIntermediateObject this yields only ExtendedProperties, with no rows. This
                // differs from the same type in Collections.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return HeaderRowCollectionMetadata;
                    yield return DataRowCollectionMetadata;
                    yield break;
                }
                // As in Collections, this runs only after no branch matched, when the sequence is
                // fully enumerated.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
        }
    }
}
