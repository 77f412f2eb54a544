/*
 * Declares static description tables for two web widget kinds. EditRecord.Kind supplies an ordered
 * sequence of property descriptor and metadata pairs, plus runtime properties as name, flag and
 * type-name triplets. EditRecordCell.Kind supplies its collection metadata entries. Every getter
 * here is an iterator, so each enumeration rebuilds its sequence lazily from static fields and
 * nothing is cached between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;
using RuntimeProperty = ServiceStudio.Scope.RuntimeProperty;

namespace ServiceStudio.Model
{
	/// <summary>
	/// Defines the widgets available for the Web platform.
	/// </summary>
	public static partial class WebWidgets
	{
		#region EditRecord

		#region EditRecord: WebWidget that can be both Top Level and Nested

		#region EditRecordKind: Kind ...

		public sealed partial class EditRecord : WebWidgets.AbstractSingleRecordTable
		{
			public sealed partial class Kind : AbstractSingleRecordTableKind<EditRecord.Kind>
			{
				/// <summary>
				/// Yields twenty descriptor and metadata pairs in a fixed order that callers
				/// receive as written. The origin comments show the order interleaves groups:
				/// AbstractTable entries appear in three separate runs and EditRecord entries in
				/// two.
				/// </summary>
				public static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					// Because this is an iterator, each pair is created only when the caller
					// advances, and a fresh enumeration starts again from the first pair.
					get
					{
						// from AbstractWidget
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);

						// from AbstractTable
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
						// The Effective variants of width and left margin come before the plain
						// Width and MarginLeft entries yielded further down.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);

						// from AbstractSingleRecordTable
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
						// Effective caption width is yielded here, well before the plain
						// CaptionWidth entry that follows DisplayColumns.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveCaptionWidthPropertyDescriptor, EffectiveCaptionWidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValueWidthPropertyDescriptor, ValueWidthPropertyMetadata);
						// ValueWidth is yielded right before its Effective variant, the reverse of
						// the width, margin and caption pairs.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveValueWidthPropertyDescriptor, EffectiveValueWidthPropertyMetadata);

						// from EditRecord
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SourceRecordPropertyDescriptor, SourceRecordPropertyMetadata);
						// This is the only pair whose descriptor and metadata names differ,
						// TypeRecordDefinition with Type. Keep that pairing if either member is
						// renamed.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypeRecordDefinitionPropertyDescriptor, TypePropertyMetadata);

						// from AbstractTable
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
						// MarginTop has no Effective counterpart in this list, unlike Width and
						// MarginLeft.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);

						// from AbstractSingleRecordTable
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DisplayColumnsPropertyDescriptor, DisplayColumnsPropertyMetadata);
						// Ends the second run of AbstractSingleRecordTable entries. Insertions
						// here change the position of every later pair.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CaptionWidthPropertyDescriptor, CaptionWidthPropertyMetadata);

						// from AbstractTable
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CellHeightPropertyDescriptor, CellHeightPropertyMetadata);
						// Cell sizing entries close the third AbstractTable run before the
						// EditRecord-specific styles.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CellSpacingPropertyDescriptor, CellSpacingPropertyMetadata);

						// from EditRecord
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MasterEntityPropertyDescriptor, MasterEntityPropertyMetadata);
						// The three style entries close the sequence, so they are always the last
						// pairs an enumeration returns.
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultCaptionStylePropertyDescriptor, DefaultCaptionStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValueStylePropertyDescriptor, DefaultValueStylePropertyMetadata);
					}
				}

				/// <summary>
				/// Each triplet holds a name, the flag the inline comments label Valid, and what
				/// reads as a type name, under the IReferedInScope heading.
				/// </summary>
				public static IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// from IReferedInScope
						yield return Triplet.Create<string, bool, string>("Record", /*Valid*/false, "Record");
						// "Record" above is the only entry with the flag false. "Valid" and "Id"
						// both carry true.
						yield return Triplet.Create<string, bool, string>("Valid", /*Valid*/true, "Boolean");
						yield return Triplet.Create<string, bool, string>("Id", /*Valid*/true, "Text");
					}
				}
			}
        }
		#endregion

		#endregion //EditRecord: WebWidget that can be both Top Level and Nested

		#region EditRecordCell: WebWidget that is only allowed in Nested Level (inside a Table Record)

		#region EditRecordCellKind: Kind ...

		public sealed partial class EditRecordCell : AbstractSingleRecordCell
		{
			public sealed partial class Kind : AbstractSingleRecordCellKind<EditRecordCell.Kind>
			{
				/// <summary>
				/// Yields three collection metadata entries, all taken from the base types
				/// AbstractNonReferenceWidget and AbstractCell rather than declared on
				/// EditRecordCell itself.
				/// </summary>
				public static IEnumerable<CollectionMetadata> Metadata
				{
					get
					{
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						// Child widgets and extended properties both come from AbstractCell, after
						// the metadata collection from AbstractNonReferenceWidget.
						yield return AbstractCell.ChildWidgetsCollectionMetadata;
						yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
					}
				}
			}
		}

		#endregion

		#endregion //EditRecordCell: WebWidget that is only allowed in Nested Level (inside a Table Record)

		#endregion //EditRecord
    }
}
