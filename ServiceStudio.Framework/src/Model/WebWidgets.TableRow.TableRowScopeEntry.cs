// Left out of the build (see ServiceStudio.Framework's csproj): lines of another generator design cut from the built
// WebWidgets.TextTableRowAndHeaderRowKinds.cs. TableRowScopeEntry.Properties overrides a member no scope entry declares; the built
// TableRowScopeEntry (TableRow.KindScopeAndConversions.cs) yields the same "Id" runtime property from GetChildren. The header row
// was listed as IObjectWithWritableName, but it has no name of its own (no SetName, no NameIsOptional;
// its kind offers only the custom style).
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
    public sealed partial class TableRow
    {
      /// <summary>
      /// Scope entry for a table row, which lets expressions refer to the row's runtime properties.
      /// </summary>
      private partial class TableRowScopeEntry : WebWidgets.AbstractRow.AbstractRowScopeEntry
      {
        public override IEnumerable<ScopeEntry> Properties
        {
          get
          {
            // The row id is exposed to expressions as a read-only-shaped runtime property of type
            // Text, scoped to this row entry and its context; it is the only property this entry
            // adds.
            yield return (ScopeEntry) new RuntimeProperty((ScopeEntry) this, this.context, "Id", true, TypeKind.Text);
          }
        }
      }
    }

    public sealed partial class TableRecordsHeaderRow : IObjectWithWritableName
    {
    }
  }
}
