/*
 * Declares the kind metadata of WebWidgets.ShowRecord and ShowRecordCell. Static iterators list
 * which child collections each kind owns and pair each property descriptor with its metadata, in a
 * fixed order. ShowRecord also names its runtime properties, gives a Record name constant, and has
 * a scope entry that publishes the record as a sibling whose type is resolved when asked and falls
 * back to an unknown record type. ShowRecordRow lists its row collections from IRowWidget's static
 * metadata.
 */
using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using System;
using System.CodeDom;
using System.Drawing;
using System.Collections;
using RuntimeProperty = ServiceStudio.Scope.RuntimeProperty;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets 
    {

		#region Classes

		#region ShowRecord

		public sealed partial class ShowRecord : AbstractSingleRecordTable, IWidget, global::BridaNia.Model.UI.Web.Widgets.IWebWidget, global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, global::BridaNia.Model.UI.Web.Widgets.IShowRecordWidget, global::BridaNia.Model.UI.Web.Widgets.IShowRecordWidgetSignature, global::ServiceStudio.Model.Interfaces.ISingleRecordTable, IWidgetSignature
        {

            #region Kinds

            public sealed partial class Kind : AbstractSingleRecordTableKind<WebWidgets.ShowRecord.Kind>
            {

            	#region Static properties
            	
				#region Collections Metadata

                /// <summary>
                /// Yields three collections in order: metadata, extended properties and rows.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionsMetadata { get {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; 
					yield return WebWidgets.AbstractTable.ExtendedPropertiesCollectionMetadata; 
					yield return WebWidgets.ShowRecord.RowsCollectionMetadata; 
				} }

				#endregion
				#region Properties Metadata

                /// <summary>
                /// The cast sets the first type argument of Pair.Create to PropertyDescriptor, so
                /// every pair has the sequence's element type whatever the declared type of the
                /// field. Each descriptor is paired with the metadata field of the same name.
                /// </summary>
                public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesMetadata { get {
					yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.EffectiveWidthPropertyDescriptor, WebWidgets.AbstractTable.EffectiveWidthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.EffectiveMarginLeftPropertyDescriptor, WebWidgets.AbstractTable.EffectiveMarginLeftPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractSingleRecordTable.NamePropertyDescriptor, WebWidgets.AbstractSingleRecordTable.NamePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractSingleRecordTable.EffectiveCaptionWidthPropertyDescriptor, WebWidgets.AbstractSingleRecordTable.EffectiveCaptionWidthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractSingleRecordTable.ValueWidthPropertyDescriptor, WebWidgets.AbstractSingleRecordTable.ValueWidthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractSingleRecordTable.EffectiveValueWidthPropertyDescriptor, WebWidgets.AbstractSingleRecordTable.EffectiveValueWidthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.ShowRecord.SourceRecordPropertyDescriptor, WebWidgets.ShowRecord.SourceRecordPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.WidthPropertyDescriptor, WebWidgets.AbstractTable.WidthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.MarginLeftPropertyDescriptor, WebWidgets.AbstractTable.MarginLeftPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.MarginTopPropertyDescriptor, WebWidgets.AbstractTable.MarginTopPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractSingleRecordTable.DisplayColumnsPropertyDescriptor, WebWidgets.AbstractSingleRecordTable.DisplayColumnsPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractSingleRecordTable.CaptionWidthPropertyDescriptor, WebWidgets.AbstractSingleRecordTable.CaptionWidthPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.CellHeightPropertyDescriptor, WebWidgets.AbstractTable.CellHeightPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.AbstractTable.CellSpacingPropertyDescriptor, WebWidgets.AbstractTable.CellSpacingPropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.ShowRecord.StylePropertyDescriptor, WebWidgets.ShowRecord.StylePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.ShowRecord.DefaultCaptionStylePropertyDescriptor, WebWidgets.ShowRecord.DefaultCaptionStylePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.ShowRecord.DefaultValueStylePropertyDescriptor, WebWidgets.ShowRecord.DefaultValueStylePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.ShowRecord.TypePropertyDescriptor, WebWidgets.ShowRecord.TypePropertyMetadata);
					yield return Pair.Create((PropertyDescriptor)WebWidgets.ShowRecord.MasterEntityPropertyDescriptor, WebWidgets.ShowRecord.MasterEntityPropertyMetadata);
				} }
				#endregion
				#region Runtime Properties Metadata

                /// <summary>
                /// Two entries: Record, whose last string is "Record", and Id, whose last string is
                /// "Text". The first name matches Names.SourceRecord.
                /// </summary>
                public static IEnumerable<Triplet<string, bool, string>> RuntimePropertiesMetadata { get {
					yield return Triplet.Create("Record", true, "Record");
					yield return Triplet.Create("Id", true, "Text");
				} }

				#endregion

            	#endregion

            }

            #endregion
            #region Constants

        	/// <summary>
        	/// 'new' hides a Names class of the same name in the base hierarchy, so Names inside
        	/// ShowRecord resolves to this class.
        	/// </summary>
        	public static new class Names
            {

                /// <summary>
                /// Used as the name of the scope entry's sibling property, and equal to the first
                /// runtime property name in the kind.
                /// </summary>
                public const string SourceRecord = "Record";

            }

            #endregion
            #region Nested Classes

            private partial class ShowRecordScopeEntry : AbstractSingleRecordTableScopeEntry
            {

                // Overriden methods

                public override IEnumerable<ScopeEntry> Siblings
                {
                    get
                    {

                        // Yields one sibling named by Names.SourceRecord. Its type comes from a
                        // delegate, so it follows Owner.Type at the time it is resolved.
                        yield return new RuntimeProperty(this, context, Names.SourceRecord, true, delegate
                                                                                                  {
                        	AbstractRecord recordType = Owner.Type;

                        	// A widget with no record type bound gets the unknown record type of
                        	// the eSpace, so the sibling always has a non-null type.
                        	if (recordType == null)
                                recordType = BasicTypes.GetUnknownRecordType(OwnerESpace);
                        	return recordType;
                        } );
                    }
                }

            }

            #endregion
            #region Properties

            /// <summary>
            /// ShowRecord always allows default styling.
            /// </summary>
            public override bool IsDefaultStylingAvailable { get { return true; } }
            /// <summary>
            /// The image is looked up through Resources.GetImage on every get.
            /// </summary>
            public override Image Icon { get { return Resources.GetImage(ImageName.ShowRecord); } }

            #endregion

        }

        #endregion
        #region ShowRecordCell

		public sealed partial class ShowRecordCell : AbstractSingleRecordCell, IWidget, global::BridaNia.Model.UI.Web.Widgets.IWebWidget, global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, global::BridaNia.Model.UI.Web.Widgets.ICellWidget, global::BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, IShowRecordCell, IAbstractSingleRecordCell, IAbstractCell, IObjectWithWidgets
        {

            #region Kinds

            public sealed partial class Kind : AbstractSingleRecordCellKind<WebWidgets.ShowRecordCell.Kind>
            {

            	#region Static properties
            	
				#region Collections Metadata

                /// <summary>
                /// Yields three cell collections in order: metadata, child widgets and extended
                /// properties.
                /// </summary>
                public static IEnumerable<CollectionMetadata> CollectionsMetadata { get {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; 
					yield return WebWidgets.AbstractCell.ChildWidgetsCollectionMetadata; 
					yield return WebWidgets.AbstractCell.ExtendedPropertiesCollectionMetadata; 
				} }

				#endregion

            	#endregion

            }

            #endregion

        }

        #endregion

		#endregion

        // Moved from ShowRecordRow.Declaration.cs: a collection list over IRowWidget's static collection metadata, which exist
        // nowhere (this design); nothing calls it.
        public sealed partial class ShowRecordRow
        {
            /// <summary>
            /// Yields the three row collections in a fixed order: extended properties, widgets,
            /// then metadata.
            /// </summary>
            private static IEnumerable<CollectionMetadata> GetRowCollectionsMetadata()
            {
                yield return IRowWidget.ExtendedPropertiesCollectionMetadata;
                yield return IRowWidget.WidgetsCollectionMetadata;
                yield return IRowWidget.MetadataCollectionMetadata;
            }
        }
    }
}
