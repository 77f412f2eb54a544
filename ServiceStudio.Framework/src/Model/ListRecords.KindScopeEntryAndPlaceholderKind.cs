/*
 * Describes the runtime properties a ListRecords widget exposes, in two parallel forms. Kind lists
 * each property as a triplet of name, flag and type name, and ListRecordsScopeEntry yields
 * matching RuntimeProperty scope entries for Id, List, LineCount and StartIndex. The two lists
 * share names, order and type kinds, so a property added or renamed in one should be changed in
 * the other too. Placeholder only declares its Kind type here.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [TypeScopeInterface(typeof(ScopeInterfaces.WidgetInterface))]
        [TypeScopeInterface(typeof(ScopeInterfaces.DataSourceWidgetInterface))]
        public sealed partial class ListRecords : AbstractTopLevelWidget, Interfaces.ITopLevelWebWidgetParent, Interfaces.IRecordListCompositeWidget, Interfaces.IWidgetWithDataSource, Interfaces.IWidgetWithDesignMode, Interfaces.WebWidgetInterfaces.IListRecords, Interfaces.IServerWidget, Interfaces.IObjectWithTypeDependentOnRecordDefinition
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, IWidgetKind, IDraggableType
            {

                /// <summary>
                /// Each triplet is name, flag, type name. The flag is false only for List, matching
                /// the allowedInIndices: false given to the List entry in ListRecordsScopeEntry.
                /// </summary>
                private static IEnumerable<Triplet<string, bool, string>> ImplementedLocalizableProperties
                {
                    get
                    {
                        yield return Triplet.Create("Id", true, "Text");
                        yield return Triplet.Create("List", false, "RecordList");
                        yield return Triplet.Create("LineCount", true, "Integer");
                        yield return Triplet.Create("StartIndex", true, "Integer");
                    }
                }
            }

            private partial class ListRecordsScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Entries are yielded lazily, so they are rebuilt on each enumeration. Three have
                /// a fixed type kind; List computes its type through a callback.
                /// </summary>
                protected override IEnumerable<ScopeEntry> ChildEntries
                {
                    get
                    {
                        yield return new RuntimeProperty(this, context, "Id", true,
                            typeKind: TypeKind.Text);
                        // List is the only entry with allowedInIndices set to false, and the only
                        // one whose type depends on the owning widget.
                        yield return new RuntimeProperty(this, context, "List", allowedInIndices: false,
                            typeCalc: () =>
                            {
                                ListType listType;
                                // If the widget has no record list type yet, for example before a
                                // source is bound, the unknown record list type of the owner's
                                // eSpace is used, so the typeCalc callback does not return null.
                                if (Owner.Type != null)
                                {
                                    listType = Owner.Type;
                                }
                                else
                                {
                                    listType = BasicTypes.GetUnknownRecordListType(OwnerESpace);
                                }

                                return listType;
                            });
                        yield return new RuntimeProperty(this, context, "LineCount",
                            true, typeKind: TypeKind.Integer);
                        yield return new RuntimeProperty(this, context, "StartIndex",
                            true, typeKind: TypeKind.Integer);
                    }
                }
            }
        }
    
        [TypeScopeInterface(typeof(ScopeInterfaces.WidgetInterface))]
        [TypeScopeInterface(typeof(ScopeInterfaces.WidgetWithDataSourceInterface))]
        public sealed partial class Placeholder : AbstractTopLevelWidget,
            Interfaces.IServerPlaceholderWidget, Interfaces.IArgumentParameter, Interfaces.IWidgetWithAlignment
        {
            /// <summary>
            /// Kind of the Placeholder.
            /// </summary>
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, IWidgetKind, IDraggableType
            {
            }
        }
    }
}
