// Left out of the build (see ServiceStudio.Framework.csproj): a RuntimeProperties override of
// WebWidgets.ListBox.ListBoxScopeEntry (ListBoxKind.cs) written for another design of the scope entries; no base
// scope entry declares RuntimeProperties, and the built entry (ListBox.ScopeAndConversions.cs) appends the same "List" runtime
// property in GetChildren. Moved here unchanged.
using System;
using System.Collections.Generic;
using ServiceStudio.Scope;

namespace ServiceStudio.Model{
public static partial class WebWidgets {
public sealed partial class ListBox {
    private partial class ListBoxScopeEntry {
        /// <summary>
        /// The only runtime property exposed here is "List". Its type is computed lazily by the
        /// delegate, so it follows the current SourceRecordList expression each time it is asked
        /// for.
        /// </summary>
        public override IEnumerable<ScopeEntry> RuntimeProperties {
            get {
                yield return new RuntimeProperty(this, context, "List", false, 
                new Func<AbstractType>(delegate() {
                    // The type is derived from the SourceRecordList expression and requested as a
                    // RecordList kind.
                    AbstractType type = ScopeUtils.GetTypeDependingOnExpression(context, Owner.SourceRecordList, BridaNia.RuntimeCommon.TypeKind.RecordList);
                    // When no type can be derived, for example because the expression is empty or
                    // does not give a record list, the unknown record list type of the owner's
                    // eSpace is used instead. So the delegate never returns null.
                    if (type == null) {
                        type = BasicTypes.GetUnknownRecordListType(OwnerESpace);
                    }
                    return type;
                }));
            }
        }
    }
}
}
}
