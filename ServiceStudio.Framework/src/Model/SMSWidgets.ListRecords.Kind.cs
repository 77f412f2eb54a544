/*
 * Gives the list records widget's kind a fixed table of three overridable properties, each
 * recorded as a property name, a flag and a type name. The nested scope entry class adds no
 * members to its base.
 */
namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class ListRecords : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer
        {
            private partial class ListRecordsScopeEntry : SMSWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
            }
            public sealed partial class Kind : AbstractTopLevelWidgetKind<SMSWidgets.ListRecords.Kind>
            {
                /// <summary>
                /// Static and lazy, so each enumeration yields the three triplets anew, in the
                /// order List, LineCount, StartIndex. The flag is true for the two Integer entries
                /// and false for the RecordList entry, and nothing here shows how that flag is
                /// read.
                /// </summary>
                public static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> OverridablePropertiesData {
                    get {
                        yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("List", false, "RecordList");
                        yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("LineCount", true, "Integer");
                        yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("StartIndex", true, "Integer");
                    }
                }
            }
        }
    }
}
