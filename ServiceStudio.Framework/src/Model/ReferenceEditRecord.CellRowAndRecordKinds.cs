/*
 * Describes the model kinds for an edit-record widget laid out as a table, its rows and their
 * cells. Each nested Kind class gives its widget a tag, display and doc names, factories, an
 * allowed-parent rule, properties and child collections. The parent rules chain the levels: a cell
 * kind is accepted only under the row kind, and a row kind only under the edit-record table kind.
 * The cell also declares its own scope cache and scope entry classes, which add a typed Owner
 * accessor but no scope entries beyond their base classes.
 */
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Internal;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using BridaNia.Model.Plugins;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
namespace ServiceStudio.Model
{
  public static partial class WebWidgets
    {
        public sealed partial class ReferenceEditRecordCell : WebWidgets.AbstractReferenceSingleRecordCell, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecordCell
        {
              public sealed partial class Kind : WebWidgets.AbstractReferenceSingleRecordCellKind<WebWidgets.ReferenceEditRecordCell.Kind>
              {
                /// <summary>
                /// Tag string for this kind, spelled as the nested type path
                /// "WebWidgets.ReferenceEditRecordCell"; the row kind follows the same pattern.
                /// </summary>
                public override string TagName
                {
                    get { return "WebWidgets.ReferenceEditRecordCell"; }
                }

                /// <summary>
                /// Display name and DocName below both return "Cell", so the user-facing label and
                /// the documentation name match.
                /// </summary>
                public override string DisplayName
                {
                    get { return "Cell"; }
                }

                /// <summary>
                /// Builds a cell for a key read by the loader; no setup happens beyond the key
                /// constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new WebWidgets.ReferenceEditRecordCell(key);
                }

                /// <summary>
                /// The merge path builds the same object as the loader path, so merged and loaded
                /// cells start out identical.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new WebWidgets.ReferenceEditRecordCell(key);
                }

                                  /// <summary>
                                  /// Both tests must pass: the base rule, and the parent must be
                                  /// the row kind's Instance as compared with ==. For example, a
                                  /// table kind as the parent returns false even if the base rule
                                  /// accepts it.
                                  /// </summary>
                                  public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                                  {
                                      return BaseIsAllowedInKind(parentKind) && parentKind == ReferenceEditRecordRow.Kind.Instance;
                                  }
                
                
                public override string DocName
                {
                    get { return "Cell"; }
                }

                                  /// <summary>
                                  /// Puts the cell in the Widget software unit class, as the row
                                  /// and table kinds below do.
                                  /// </summary>
                                  public override SoftwareUnitClass SoftwareUnitClass {
                                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.Widget; }
                                  }
                
                /// <summary>
                /// Iterator yielding exactly one pair, the custom style descriptor with its
                /// metadata. Each enumeration runs it again and returns the same shared static
                /// objects.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
                
                /// <summary>
                /// Returns an empty sequence, so this kind declares no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                

                /// <summary>
                /// Yields two collections in order: child widgets first, then extended properties,
                /// both taken from AbstractReferenceCell.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
              }
        
            #region Scope
            /// <summary>
            /// Scope cache for a cell. AddEntries only defers to the base, so a cell's cached scope
            /// holds exactly the base class entries.
            /// </summary>
            private class ReferenceEditRecordCellScopeCache : WebWidgets.AbstractReferenceSingleRecordCell.AbstractReferenceSingleRecordCellScopeCache
        {
                /// <summary>
                /// Casts the base owner field back to the cell type. The constructor accepts only a
                /// ReferenceEditRecordCell, so the cast matches what was passed in.
                /// </summary>
                private ReferenceEditRecordCell Owner
                {
                    get { return (ReferenceEditRecordCell)owner; }
                }
            
                public ReferenceEditRecordCellScopeCache(ReferenceEditRecordCell owner)
                    : base(owner)
                {
                }
                
                /// <summary>
                /// The override has no effect beyond calling the base. Entries specific to cells
                /// would be added after that call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// Scope entry for a cell. It passes parent, context and owner straight to the base and
            /// adds only a typed Owner.
            /// </summary>
            private class ReferenceEditRecordCellScopeEntry : WebWidgets.AbstractReferenceSingleRecordCell.AbstractReferenceSingleRecordCellScopeEntry
            {
                private ReferenceEditRecordCell Owner
                {
                    // Returns OwnerObject as a ReferenceEditRecordCell for code inside this entry.
                    get { return (ReferenceEditRecordCell)OwnerObject; }
                }
            
                public ReferenceEditRecordCellScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceEditRecordCell owner) :
                    base(parent, context, owner)
                {
                }
            }
            #endregion            
        }
        
        public sealed partial class ReferenceEditRecordRow : WebWidgets.AbstractReferenceSingleRecordRow
        {
              /// <summary>
              /// Kind for the row that sits between the edit-record table and its cells. Its
              /// members mirror the cell kind except for the parent rule and children.
              /// </summary>
              public sealed class Kind : WebWidgets.AbstractReferenceSingleRecordRowKind<WebWidgets.ReferenceEditRecordRow.Kind>

              {
                public override string TagName
                {
                    get { return "WebWidgets.ReferenceEditRecordRow"; }
                }

                public override string DisplayName
                {
                    get { return "Row"; }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new WebWidgets.ReferenceEditRecordRow(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new WebWidgets.ReferenceEditRecordRow(key);
                }

                                  /// <summary>
                                  /// A row is accepted only when the parent is the Instance exposed
                                  /// by AbstractReferenceSingleRecordTableKind closed over
                                  /// ReferenceEditRecord.Kind, and the base rule also holds.
                                  /// </summary>
                                  public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                                  {
                                      return BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceSingleRecordTableKind<ReferenceEditRecord.Kind>.Instance;
                                  }
                
                
                public override string DocName
                {
                    get { return "Row"; }
                }

                                  public override SoftwareUnitClass SoftwareUnitClass {
                                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.Widget; }
                                  }
                
                /// <summary>
                /// Like the cell, the row exposes only the custom style property.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
                
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                

                /// <summary>
                /// Extended properties come first, then the row's own cells collection. The order
                /// is reversed from the cell kind, where its own child widgets lead.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceEditRecordRow.CellsCollectionMetadata;
                    }
                }
              }
        
            #region Scope

            #endregion            
        }
        
        public sealed partial class ReferenceEditRecord : WebWidgets.AbstractReferenceSingleRecordTable, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IEditRecordWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecord
        {
            
              public sealed partial class Kind : WebWidgets.AbstractReferenceSingleRecordTableKind<WebWidgets.ReferenceEditRecord.Kind>

              {
                
                
                /// <summary>
                /// Within this declaration the table kind sets only its doc name, unit class and
                /// runtime properties. Its tag, display name, factories and parent rule come from
                /// AbstractReferenceSingleRecordTableKind.
                /// </summary>
                public override string DocName
                {
                    get { return "ViewEditTable"; }
                }

                                  /// <summary>
                                  /// Classified as a Widget, like its row and cell kinds.
                                  /// </summary>
                                  public override SoftwareUnitClass SoftwareUnitClass {
                                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.Widget; }
                                  }
                
                /// <summary>
                /// No runtime properties, matching the row and cell kinds.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }
              }
        
            #region Scope

            #endregion            
        }
    }
}
