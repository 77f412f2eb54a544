/*
 * Describes the TableRecords widget in two ways: what its kind reports as metadata, and which
 * runtime properties its scope entry exposes. The Kind gives no collection metadata and lists four
 * data-action triplets (name, flag, type name). The scope entry yields three runtime properties:
 * List, LineCount and StartIndex. Their flags and types line up with the first three triplets,
 * while Id appears only among the data actions.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Undo;
    using ServiceStudio.Scope;
    using System;
    using System.Collections.Generic;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;

    public static partial class WebWidgets
    {
        public sealed partial class TableRecords : AbstractTable, ITableRecords {

            #region Kind

            public sealed new partial class Kind : AbstractTableKind<Kind>
            {
                public override IEnumerable<CollectionMetadata> GetCollectionMetadata()
                {
                    // An empty iterator rather than null, so callers that enumerate this get zero
                    // items.
                    yield break;
                }

                public override IEnumerable<Triplet<string, bool, string>> GetDataActions() {
                    // List is the only triplet with false, matching the flag passed for the List
                    // runtime property in Enumerate.
                    yield return Triplet.Create(Names.List, false, Names.RecordList);
                    yield return Triplet.Create(Names.LineCount, true, Names.Integer);
                    yield return Triplet.Create(Names.StartIndex, true, Names.Integer);
                    // The type name for Id is a literal string rather than a Names constant.
                    yield return Triplet.Create(Names.Id, true, "Text");
                }

            }

            #endregion

            private partial class TableRecordsScopeEntry : AbstractTable.AbstractTableScopeEntry {

                public override IEnumerable<ScopeEntry> Enumerate()
                {

                    // The type is given as a delegate, and each call reads Owner.Type again.
                    yield return new RuntimeProperty(this, context, Names.List, false, (() =>
                    {
                        ListType listType = Owner.Type as ListType;
                        // If Owner.Type is null or is not a ListType, the cast yields null and the
                        // unknown record list type from OwnerESpace is used instead.
                        if (listType == null)
                        {
                            listType = BasicTypes.GetUnknownRecordListType(OwnerESpace);
                        }
                        return listType;
                    }));
                    // LineCount and StartIndex use the fixed Integer kind and true, as in their
                    // Kind triplets.
                    yield return new RuntimeProperty(this, context, Names.LineCount, true, TypeKind.Integer);
                    yield return new RuntimeProperty(this, context, Names.StartIndex, true, TypeKind.Integer);
                }

            }
        }
    }
}
