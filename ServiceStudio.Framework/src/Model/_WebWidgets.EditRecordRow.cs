/*
 * Defines the edit-record row widget. Its Kind supplies the tag, display and doc names, the
 * property, runtime-property and child-collection metadata, and builds EditRecordRow instances
 * when loading or merging. IsAllowedInKind limits placement to directly under an EditRecord. Two
 * conversion classes link EditRecordRow and ReferenceEditRecordRow, one for each direction.
 * Private scope cache and entry classes extend the single-record-row versions without adding
 * entries of their own.
 */
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ProcessWatcher;
using BridaNia.Internal;

#pragma warning disable 108, 109

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		// ------------------------------------------------------------------------------------------------
		//  Edit Record Row
		// ------------------------------------------------------------------------------------------------
		public sealed partial class EditRecordRow : AbstractSingleRecordRow, IEditRecordRow
		{

			// ------------------------------------------------------------------------------------------------
			//  Kind
			// ------------------------------------------------------------------------------------------------
			public sealed partial class Kind : AbstractSingleRecordRowKind<Kind>
			{

				public override string TagName { get { return "WebWidgets.EditRecordRow"; } }

				public override string DisplayName { get { return "Row"; } }

				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new EditRecordRow(key);
				}

				/// <summary>
				/// Merging creates the instance the same way as loading, so both paths give an
				/// EditRecordRow carrying the supplied key.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new EditRecordRow(key);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Both checks must pass, so this only narrows the inherited rule. A parent
					// other than the EditRecord kind's singleton Instance is rejected even when
					// the base check would allow it.
					return BaseIsAllowedInKind(parentKind) &&
						parentKind == WebWidgets.EditRecord.Kind.Instance;
				}

				public override string DocName { get { return "Row"; } }

				public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Widgets_EditRecordRow; } }

				/// <summary>
				/// The iterator yields descriptors lazily and in this order. Custom style comes
				/// from AbstractWidget, while name and style are the shared single-record-row
				/// descriptors.
				/// </summary>
				public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{

						yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordRow.NamePropertyDescriptor, AbstractSingleRecordRow.NamePropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordRow.StylePropertyDescriptor, AbstractSingleRecordRow.StylePropertyMetadata);
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// A row exposes exactly one runtime property, "Id", with flag true and
						// type text "Text".
						yield return Triplet.Create("Id", true, "Text");
					}
				}

				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// Children are produced in this order: metadata, extended properties, then
						// the cells collection.
						yield return MetadataCollectionMetadata;

						yield return ExtendedPropertiesCollectionMetadata;
						yield return CellsCollectionMetadata;
					}
				}

			}

			// ------------------------------------------------------------------------------------------------
			//  FromEditRecordRowToReferenceEditRecordRowConversion
			// ------------------------------------------------------------------------------------------------
			public sealed class FromEditRecordRowToReferenceEditRecordRowConversion : FromReferenceableElementToReferenceElementConversion<FromEditRecordRowToReferenceEditRecordRowConversion>
			{
				/// <summary>
				/// This conversion turns an EditRecordRow into a ReferenceEditRecordRow. It builds
				/// on the referenceable-to-reference base conversion.
				/// </summary>
				public override AbstractObjectKind SourceKind { get { return EditRecordRow.Kind.Instance; } }

				public override AbstractObjectKind TargetKind { get { return ReferenceEditRecordRow.Kind.Instance; } }

			}

			// ------------------------------------------------------------------------------------------------
			//  FromReferenceEditRecordRowToEditRecordRowConversion
			// ------------------------------------------------------------------------------------------------
			public sealed class FromReferenceEditRecordRowToEditRecordRowConversion : AutoRegistryKindConversion<FromReferenceEditRecordRowToEditRecordRowConversion>
			{
				/// <summary>
				/// This is the reverse mapping, turning a reference row back into an EditRecordRow,
				/// and it is registered through the auto-registry base.
				/// </summary>
				public override AbstractObjectKind SourceKind { get { return ReferenceEditRecordRow.Kind.Instance; } }

				public override AbstractObjectKind TargetKind { get { return EditRecordRow.Kind.Instance; } }

			}
			#region EditRecordRowScopeCache

			private class EditRecordRowScopeCache : AbstractSingleRecordRowScopeCache
			{
				/// <summary>
				/// The cast holds as long as the base keeps the owner given to the constructor,
				/// which only accepts an EditRecordRow.
				/// </summary>
				private EditRecordRow Owner { get { return (EditRecordRow)owner; } }

				public EditRecordRowScopeCache(EditRecordRow owner) : base(owner)
				{}

				protected override void AddEntries()
				{
					// Only the inherited entries are added, so a row's scope currently matches any
					// single-record row's. Row-specific entries would follow this call.
					base.AddEntries();

				}
			}
			#endregion

			#region EditRecordRowScopeEntry

			private class EditRecordRowScopeEntry : AbstractSingleRecordRowScopeEntry
			{
				/// <summary>
				/// The cast relies on OwnerObject being the EditRecordRow passed to the
				/// constructor.
				/// </summary>
				private EditRecordRow Owner { get { return (EditRecordRow)OwnerObject; } }

				public EditRecordRowScopeEntry(ScopeEntry parent, AbstractObject context, EditRecordRow owner) : base(parent, context, owner)
				{}

			}
			#endregion



		}
	}
}
