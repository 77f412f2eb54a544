/*
 * Shows debugger variable containers as a tree in a data grid with Name and Value columns. Each
 * refresh pulls the containers from the getter delegate, sorted by object and then by name.
 * Children of records, exceptions, record lists, entities and structures are reordered to follow
 * the attribute order of their model definition. A comparer puts known names first in that order
 * and all remaining names after them in natural order. Cell callbacks bold changed names and trim
 * value text, and they resolve icons and scope entries against the debugger's active stack
 * element. A double-click goes to the navigation service first and falls back to the base
 * behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using BridaNia.Model.Presenter;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter
{
	public class DebuggerVariablesPresenter : AbstractDataGridEditorPresenter<VariableContainer>, IDebuggerVariablesPresenter, IPresenterWithScopeEntry
	{
        /// <summary>
        /// Sent as the telemetry label for this grid.
        /// </summary>
        private readonly string _telemetryLabel;
        /// <summary>
        /// Called again on every refresh, so the grid always reflects the current set of
        /// containers.
        /// </summary>
        private readonly Func<VariableContainer[]> _variablesGetter;
        /// <summary>
        /// Tried first on double-click; the base handling runs only when it reports that it did not
        /// navigate.
        /// </summary>
        private readonly IVariablesNavigationService _variablesNavigationService;
        
        // COLUMNS

        private const string NameColumnId = "Name";
        private const string ValueColumnId = "Value";
        private const string ElementColumnId = "Element";
        private const string PropertyColumnId = "Property";
		
        // INTERFACE METHODS

        public DebuggerVariablesPresenter(string id, IPresenter parentPresenter, IDataGridView view, Func<VariableContainer[]> variablesGetter, IVariablesNavigationService variablesNavigationService, string telemetryLabel)
			: base(id, parentPresenter, MergeContext.None, view)
        {
            _variablesGetter = variablesGetter;
            _variablesNavigationService = variablesNavigationService;
            _telemetryLabel = telemetryLabel;
			
            SetupView();
        }

        public override InteractionType ContextMenuInteractionType => InteractionType.VariableContainersTreeContextMenu;
        
        protected override DataGridTelemetry GetTelemetryData()
        {
            return new DataGridTelemetry
            {
                area = TelemetryArea.Debugger,
                label = _telemetryLabel,
            };
        }

        /// <summary>
        /// Commands target the first selected container, or nothing when the selection is empty.
        /// </summary>
        public override ICommandTarget CommandTarget => SelectedItems.FirstOrDefault()?.AsCommandTarget;

        /// <summary>
        /// Resolves the container against the active stack element. When there is none, the call is
        /// logged and null is returned; otherwise the container builds the entry itself.
        /// </summary>
        public ScopeEntry TryGetScopeEntry(VariableContainer value)
        {
            var variableInStackElement = GetVariableInStackElement();
            
            // If we can't get the variable in the stack element maybe the stack element is outdated, log it so we can investigate later
            if (variableInStackElement == null)
            {
                // Despite the variable name, the logged value is the aggregator's presenter Id,
                // not a stack trace.
                var stackTrace = ((IBasePresenter)Aggregator).Id;
                TopLevelPresenter.GetGeneralLogger().LogOperation($"{nameof(DebuggerVariablesPresenter)}_{nameof(TryGetScopeEntry)}", stackTrace);
                return null;
            }
            
            return value.TryGetScopeEntry(variableInStackElement);
        }

        protected override void InnerRefreshView()
        {
            // Containers are ordered by their Object first, and by Name only among containers that
            // share one.
            RefreshData(_variablesGetter().OrderBy(vc => vc.Object).ThenBy(x => x.Name));
        }

        /// <summary>
        /// A row stays valid only while an equal container is still present in the newly fetched
        /// set.
        /// </summary>
        protected override bool ItemIsValid(IEnumerable<VariableContainer> newObjects, VariableContainer obj)
        {
            return newObjects.Contains(obj);
        }

        protected override void SetupDataGridColumns()
        {
            AddColumn(new DataGridColumn(NameColumnId, Resources.Locals_NameColumn, 
                    Resources.Locals_NameColumnToolTip, false, false, new GridDimension(200), null), 
                (vc, _) => 0);
            AddColumn(new DataGridColumn(ValueColumnId, Resources.Locals_ValueColumn, 
                    Resources.Locals_ValueColumnToolTip, false, false, new GridDimension(1, true), null), 
                (_, _) => 0);

            // The columns are refreshed once, after both have been added.
            RefreshColumns();
        }

        protected override bool HasChildren(VariableContainer obj)
        {
            return obj.HasChildren;
        }

        protected override IEnumerable<VariableContainer> GetChildren(VariableContainer variableContainer)
        {
            // Raw children are reordered to match the model definition where their type allows it.
            return GetRealChildren(variableContainer, variableContainer.Children);
        }

        protected override CellDecoration GetCellDecoration(DataGridItem<VariableContainer> row, DataGridColumn column)
        {
            // The name is bolded only in the Name column, for containers flagged as changed.
            if (column.Id == NameColumnId && row.Object.ValueChanged) 
                return CellDecoration.Bolded;
            
            return base.GetCellDecoration(row, column);
        }

        protected override DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<VariableContainer> row, DataGridColumn column)
        {
            if (column.Id == ElementColumnId && row.Object.NeedsExternalEditor)
            {
                return new DataGridCellExtraInfo { needsExternalEditor = true };
            }
            
            return base.GetCellExtraInfo(row, column);
        }

        protected override object GetCellValue(DataGridItem<VariableContainer> row, DataGridColumn column)
        {
            if (column.Id == ValueColumnId)
                return RemoveUselessInformationFromValue(row.Object.Value);
            
            return base.GetCellValue(row, column);
        }
        
        protected override Icon GetCellIcon(DataGridItem<VariableContainer> row, DataGridColumn column)
        {
            if (column.Id == PropertyColumnId)
            {
                // The active stack element may be null here; the container's TryGetIcon receives
                // it as it is.
                return row.Object.TryGetIcon(GetVariableInStackElement());
            }
            
            return base.GetCellIcon(row, column);
        }

        protected override object GetCellObject(DataGridItem<VariableContainer> row, DataGridColumn column)
        {
            if (column.Id == ElementColumnId)
            {
                return row.Object.Object;   
            }
            return base.GetCellObject(row, column);
        }

        protected override void OnItemDoubleClick(DataGridItem<VariableContainer> row, string columnId)
        {
            // NavigateTo returning false means no navigation happened, so the default double-click
            // handling runs instead.
            if (!_variablesNavigationService.NavigateTo(row.Object, this, Aggregator))
                base.OnItemDoubleClick(row, columnId);
        }
        
        // PRIVATES
        
        private IEnumerable<VariableContainer> GetRealChildren(VariableContainer container, IEnumerable<VariableContainer> children)
        {
            var currentStackElement = container;
            // Records and exceptions take their order from the scope children of their own object.
            // Record lists use the generic Record basic type, so the order comes from that type
            // rather than from an instance. Entities and structures are looked up by container
            // name in the eSpace, and the first match wins.
            switch (currentStackElement.Type)
            {
                case VariableType.Record:
                case VariableType.Exception:
                {
                    var scopeEntry = (currentStackElement.Object.AsScopeEntry(new ScopeEntryRoot(currentStackElement.ESpace, null, currentStackElement.Object), currentStackElement.ESpace));

                    return GetChildrenFromNames(children, ScopeTreePresenter.SortScopeChildren(scopeEntry.Children).Select(child => child.DisplayName));
                }
                case VariableType.RecordList:
                {
                    var scopeEntry = (((AbstractObject)currentStackElement.ESpace.GetBasicTypeForUnderlyingType(TypeKind.Record)).AsScopeEntry(new ScopeEntryRoot(currentStackElement.ESpace, null, null), currentStackElement.ESpace));

                    return GetChildrenFromNames(children, ScopeTreePresenter.SortScopeChildren(scopeEntry.Children).Select(child => child.DisplayName));
                }
                case VariableType.Entity:
                {
                    var entity = currentStackElement.ESpace.GetAllChildrenOfType<AbstractEntity>().FirstOrDefault(child => child.Name == currentStackElement.Name);

                    if (entity != null)
                    {
                        return GetChildrenFromNames(children, entity.EntityAttributes.Select(child => child.Name));
                    }
                    
                    // When no entity has this name, control drops to the end and the children keep
                    // their original order.
                    break;
                }
                case VariableType.Structure:
                {
                    var structure = currentStackElement.ESpace.GetAllChildrenOfType<AbstractStructure>().FirstOrDefault(child => child.Name == currentStackElement.Name);

                    if (structure != null)
                    {
                        return GetChildrenFromNames(children, structure.StructureAttributes.Select(child => child.Name));
                    }
                    
                    break;
                }
            }
            
            // Any other variable type, or an entity or structure that isn't found, keeps the
            // children in their given order.
            return children;
        }

        private IEnumerable<VariableContainer> GetChildrenFromNames(IEnumerable<VariableContainer> children, IEnumerable<string> names)
        {
            // LINQ OrderBy is stable, so children that compare equal keep their relative order.
            return children.OrderBy(c => c, new VariableNameComparer(names));
        }
        
        private class VariableNameComparer : IComparer<VariableContainer>
        {
            private readonly IEnumerable<string> _namesSortOrder;

            public VariableNameComparer(IEnumerable<string> namesSortOrder)
            {
                // The name order is copied once into an array, so the lazy name query isn't re-run
                // on each comparison.
                _namesSortOrder = namesSortOrder.ToArray();
            }
            
            public int Compare(VariableContainer? x, VariableContainer? y)
            {
                // For example, with the names Id, Name and Email, comparing Email (2) with Id (0)
                // gives 1, so Email comes after Id. A name missing from the list always sorts
                // after listed ones, and two missing names are compared with
                // NaturalStringComparer.
                var indexOfCompareX = _namesSortOrder.IndexOf(x!.Name);
                var indexOfCompareY = _namesSortOrder.IndexOf(y!.Name);
                
                if (indexOfCompareX == -1 && indexOfCompareY == -1)
                {
                    return NaturalStringComparer.Instance.Compare(x.Name, y.Name);
                }
                
                if (indexOfCompareX == -1)
                {
                    return 1;
                }
                
                if (indexOfCompareY == -1)
                {
                    return -1;
                }
                
                return indexOfCompareX.CompareTo(indexOfCompareY);
            }
        }

        private AbstractObject? GetVariableInStackElement()
        {
            // Returns the active stack element's object for this aggregator; callers must handle
            // null.
            return Presenter.Debugger.DebuggerManager.GetActiveStackElementObject(Aggregator);
        }

        private string RemoveUselessInformationFromValue(string? value)
        {
            // A null value becomes empty. The text is cut at the first Constants.ObjectTypeString,
            // dropping the marker and everything after it: a value of "Total" followed by the
            // marker and more text shows as "Total".
            var v = value ?? string.Empty;
            var objectIndex = v.IndexOf(Constants.ObjectTypeString);

            return objectIndex >= 0 ? v.Remove(objectIndex) : v;
        }
	}
}
