/*
 * Declares, for several reference widget kinds and for the InputFilename kind, the metadata each
 * kind reports: the collections a widget of that kind holds and the properties it carries, each
 * paired with its metadata. Every list is an iterator that yields its entries in a fixed order
 * each time it is enumerated. ReferenceTableRow also hooks the generic child insertion and
 * removal, so that a cell added or removed through that path is mirrored in the row's Cells
 * collection. Each property list shown here yields only the custom style pair, and the ShowRecord
 * kind adds nothing of its own.
 */
namespace ServiceStudio.Model{
public static partial class WebWidgets{
public sealed partial class ReferenceTableRecordsHeaderRow : AbstractReferenceTableRecordsRow, Interfaces.WebWidgetInterfaces.ITableRecordsHeaderRow {
public sealed partial class Kind : AbstractReferenceTableRecordsRowKind<Kind>
{
/// <summary>
/// The header row kind reports a single property, the custom style shared with AbstractWidget, and
/// no collections of its own.
/// </summary>
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetAllPropertiesAndCheckMetadata() {
yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
}
}
}
 /// <summary>
 ///          Reference table row widget
 /// </summary>
public sealed partial class ReferenceTableRow : AbstractReferenceRow, Interfaces.WebWidgetInterfaces.ITableRow {
                #region IRow Members

                /// <summary>
                /// IAbstractRow Members
                /// </summary>
                partial void BeforeInsertingChildAt(AbstractWidget child, string childName, int? indexInParent, CollectionMetadata collectionMetadata)
                {
                    // Dispatches on the exact element type name of the target collection; only
                    // "ReferenceTableCell" is handled, and a child bound for any other collection,
                    // such as the extended properties, passes through with no extra step.
                    switch (collectionMetadata.ElementType.Name)
                    {
                        case ("ReferenceTableCell"):
                            // The cast relies on the collection's element type name: a child that
                            // is not a ReferenceTableCell would throw InvalidCastException here.
                            AddCell((ReferenceTableCell)child);
                            break;
                    }
                }
                /// <summary>
                /// Mirrors the insertion hook so that Cells stays in step with the row's cell
                /// children on removal.
                /// </summary>
                partial void BeforeRemovingChildAt(AbstractWidget child, string childName, int indexInParent, CollectionMetadata collectionMetadata)
                {
                    switch (collectionMetadata.ElementType.Name)
                    {
                        case ("ReferenceTableCell"):
                            // indexInParent is used directly as an index into Cells, so it must be
                            // the child's position within Cells.
                            RemoveCellAt(this, indexInParent);
                            break;
                    }
                }
                #endregion
                #region Cells

            private void AddCell(ReferenceTableCell child)
            {
                // Cells is reassigned from Collections.Initialize, given this row and the cells
                // metadata, before every add; the add then goes to whatever collection that call
                // returns.
                Cells = Collections.Initialize(Cells, this, CellsCollectionMetadata);
                // The boolean returned by Add is handed to DebugExtensions.AndCheckResult instead
                // of being dropped.
                DebugExtensions.AndCheckResult(Cells.Add(child));
            }

            private void RemoveCellAt(ReferenceTableRow obj, int indexInParent)
            {
                // Works on the row passed in rather than on this, and expects its Cells to have
                // been set by an earlier AddCell.
                obj.Cells.RemoveAt(indexInParent);
            }

            #endregion

public sealed partial class Kind : AbstractReferenceRowKind<Kind>
{
/// <summary>
/// A table row holds two collections, listed in this order: the extended properties inherited from
/// AbstractReferenceRow, then its cells.
/// </summary>
public override System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadataList {
get {
yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
yield return ReferenceTableRow.CellsCollectionMetadata;
}
}
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetAllPropertiesAndCheckMetadata() {
yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
}
}
}
 /// <summary>
 ///          Reference Text Widget
 /// </summary>
public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget, Interfaces.WebWidgetInterfaces.IText {

#pragma warning disable CA1000
		public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
		{
//      	 <summary>
//      	          List of collections on this widget.
//      	 </summary>
public override System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadataList {
get {
// A reference text holds only its extended properties collection.
yield return ReferenceText.ExtendedPropertiesCollectionMetadata;
}
}
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetAllPropertiesAndCheckMetadata() {
yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
}
}
}
 /// <summary>
 ///          Reference WebBlockInstance
 /// </summary>
public sealed partial class ReferenceWebBlockInstance : AbstractReferenceWebBlockInstance {

		public sealed partial class Kind : AbstractReferenceWebBlockInstanceKind<Kind>
		{
//      	 <summary>
//      	          List of collections on this widget.
//      	 </summary>
public override System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadataList {
get {
// A block instance lists its arguments first, then its placeholder arguments.
yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
}
}
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetAllPropertiesAndCheckMetadata() {
yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
}
}
}
public sealed partial class ShowRecord : AbstractSingleRecordTable, Interfaces.WebWidgetInterfaces.IShowRecord {
public sealed partial class Kind : AbstractSingleRecordTableKind<Kind>{
}
}

// Moved from Input.InputFilenameAndInputPassword.cs: InputFilename.Kind's CollectionMetadataList of this design (no base kind declares it;
// AbstractWidget.MetadataCollectionMetadata and AbstractTopLevelWidgetWithParentEditRecord.OnChangeCollectionMetadata exist nowhere).
public sealed partial class InputFilename
{
new public sealed partial class Kind
{
      /// <summary>
      /// Lists the collections of an input filename in order: metadata, extended properties, then
      /// the on-change collection, each taken from a base widget class.
      /// </summary>
      override public IEnumerable<CollectionMetadata> CollectionMetadataList
      {
        get
        {
          yield return AbstractWidget.MetadataCollectionMetadata;
          yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
          yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.OnChangeCollectionMetadata;
        }
      }
}
}
}
}
