/*
 * Models a web table widget bound to records and exposes its members to
 * ITableRecordsWidgetSignature callers through explicit interface implementations. It keeps an
 * expression for the line count, fields for the header flag, the style strings, the design mode
 * and the header and data rows, and static metadata slots that key those properties. Three static
 * members report its child collections: a fixed list of all collections, a list of expression
 * collections, and two per-type lookups. The lookups match the generic argument by exact type and
 * fall back to CheckIfTypeIsInTypesForESpaceElementSelector when no branch applies.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Xml.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using Newtonsoft.Json;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
	/// <summary>
	/// Dynamic widget child table of type Records
	/// </summary>
	public static partial class WebWidgets {
		public sealed partial class ReferenceTableRecords : WebWidgets.AbstractReferenceTable, BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords {
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
			get {
				// A null TextResources yields an empty sequence instead of null.
				return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
		}

			/// <summary>
			/// Converts the signature's Culture enumeration value to a CultureInfo before
			/// delegating to the model's translation method.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.CellHeight => CellHeight;
			System.Nullable<int> BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.CellSpacing => CellSpacing;
			/// <summary>
			/// This and the next two members are plain enum casts, so they rely on the model and
			/// signature enumerations sharing numeric values.
			/// </summary>
			BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;
			BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
			BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.EvenLineStyle => EvenLineStyle;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.HeaderStyle => HeaderStyle;
			/// <summary>
			/// Because LineCount is declared new in this class, the name binds to this class's own
			/// AbstractExpression property, not the inherited one.
			/// </summary>
			BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.LineCount => LineCount;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.MarginLeft => MarginLeft;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.MarginTop => MarginTop;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.OddLineStyle => OddLineStyle;
			bool BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.ShowHeader => ShowHeader;
			/// <summary>
			/// The signature's StyleClasses is answered by Style.
			/// </summary>
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.StyleClasses => Style;
			string BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.Width => Width;
			BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.DataRow => DataRow;
			/// <summary>
			/// OfType drops extended properties that do not implement IExtendedPropertySignature
			/// instead of failing the cast.
			/// </summary>
			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
 		}
	}
}

// The members of ReferenceTableRecords.PropertyMetadata.cs that build here (that file is left out: the rest of it belongs to another generator design).
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Common;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Expressions;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceTableRecords : AbstractReferenceTable, ITableRecords
        {
            #region Properties

            /// <summary>
            /// This declaration hides the inherited LineCount, so code holding the object through a
            /// base-class reference reaches the base member, not _lineCount. The setter stores the
            /// value directly, without a lock, a change record or a property update.
            /// </summary>
            public new AbstractExpression LineCount
            {
                get => _lineCount;
                set => _lineCount = value;
            }
            private AbstractExpression _lineCount;
            /// <summary>
            /// The header is off until the value is set.
            /// </summary>
            private bool _showHeader = false;
            private string _style;
            private string _headerStyle;
            private string _oddLineStyle;
            private string _evenLineStyle;
            private DesignMode _designMode;
            /// <summary>
            /// The header row and data row start as null and stay null until they are assigned.
            /// </summary>
            ReferenceTableRecordsHeaderRow _headerRow = null;
            ReferenceTableRecordsDataRow _dataRow = null;
            #endregion

            #region PropertyMetadata
            /// <summary>
            /// These static keys identify the table's properties in the same way
            /// WidthPropertyMetadata identifies the cell's Width.
            /// </summary>
            public static PropertyMetadata LineCountPropertyMetadata;


            public static PropertyMetadata ShowHeaderPropertyMetadata;


            public static PropertyMetadata StylePropertyMetadata;


            public static PropertyMetadata HeaderStylePropertyMetadata;


            public static PropertyMetadata OddLineStylePropertyMetadata;


            public static PropertyMetadata EvenLineStylePropertyMetadata;


            public static PropertyMetadata DesignModePropertyMetadata;
            #endregion

            #region CollectionMetadata
            /// <summary>
            /// Hides the base static list. It yields five collections in a fixed order: text
            /// resources, header row, data row, extended properties and the line-count expression.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> AllCollectionsMetadata { get { yield return TextResourcesCollectionMetadata; yield return HeaderRowCollectionMetadata; yield return DataRowCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return LineCountCollectionMetadata; } }
            /// <summary>
            /// Of all the collections, only the line-count collection holds an expression.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> ExpressionCollectionsMetadata { get { yield return LineCountCollectionMetadata; } }
            /// <summary>
            /// Type is the generic parameter, compared by exact type equality. Most listed types
            /// yield the header row and then the data row. IIntermediateObject and
            /// IReferenceElement yield extended properties first and then both rows. For example,
            /// Type = IWatchable yields HeaderRow and then DataRow. The body is an iterator, so it
            /// runs only when enumerated.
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
                // Only this branch and the IReferenceElement branch include extended properties.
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

                // Reached only when no branch matched. Nothing has been yielded at that point, so
                // an unmatched type enumerates as empty unless the check throws.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Matches fewer types than Collections. AbstractWidget, IHtmlElementWidget, IWatchable
            /// and IWidget yield both rows. IReferenceElement yields extended properties and then
            /// both rows. IIntermediateObject yields only extended properties. A type that
            /// Collections accepts but this method does not list, such as ICustomObject, reaches
            /// the final check and yields nothing.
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
                // Unlike in Collections, the rows are not yielded for IIntermediateObject here.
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
                // The same fallback as Collections: an unmatched type enumerates as empty unless
                // the check throws.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
        }
    }
}
