namespace ServiceStudio.Model
{
  using System.Collections.Generic;

  /// <summary>
  /// Member of WebWidgets.TableRecordsHeaderRow.Kind cut from WebWidgets.TextTableRowAndHeaderRowKinds.cs, of another generator design: a
  /// CollectionMetadata list (a name no kind base declares) repeating Kind.Children of TableRecordsHeaderRow.KindAndScopeCacheAndScopeEntry.cs,
  /// which holds the same collections plus text resources (left out of the build).
  /// </summary>
  public static partial class WebWidgets
  {
    public sealed partial class TableRecordsHeaderRow
    {
      public sealed partial class Kind
      {
        public override IEnumerable<CollectionMetadata> CollectionMetadata
        {
          get
          {
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return WebWidgets.AbstractRow.ExtendedPropertiesCollectionMetadata;
            yield return WebWidgets.TableRecordsHeaderRow.CellsCollectionMetadata;
          }
        }
      }
    }
  }
}
