/*
 * Shows the test value owners of a testable object as a two-column grid: a read-only parameter
 * column and an editable test value column, with an optional numeric footer input.
 * InnerRefreshView does work only when the object's view generation changes. If the set of owners
 * changed, it rebuilds the rows through RefreshData. Otherwise it only swaps in a fresh Property
 * for each owner and redraws the rows. propertyDict is the shared state: refresh fills it, and
 * GetProperty and each entry's value and tooltip delegates read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter {
    public class TestInputsDataGridPresenter : AbstractDataGridWithPropertiesPresenter<TestInputEntry>, ITestInputsDataGridPresenter {
        private const string TestInputParameterColumnId = "Parameter";
        private const string TestInputValueColumnId = "TestValue";
        private readonly IDictionary<IObjectWithTestValue, Property> propertyDict = new Dictionary<IObjectWithTestValue, Property>();
        private readonly ITestableObject testableObject;
        private readonly bool showFooterInput;
        private readonly string footerInputValue;
        private readonly DataGridTelemetry dataGridTelemetry;
        /// <summary>
        /// Starts at -1, so the first refresh rebuilds the rows unless the object's generation is
        /// itself -1.
        /// </summary>
        private long previousViewGeneration = -1;

        public TestInputsDataGridPresenter(string id, IPresenter parentPresenter, IDataGridView view, ITestableObject testableObject, DataGridTelemetry dataGridTelemetry, bool showFooterInput = true, string footerInputValue = null)
            : base(id, parentPresenter, MergeContext.None, view) {
            this.testableObject = testableObject;
            this.dataGridTelemetry = dataGridTelemetry;
            this.showFooterInput = showFooterInput;
            this.footerInputValue = footerInputValue;
            view.RenderCellRightBorder = true;
            SetupView();
            RefreshFooter();
            RefreshView();
        }

        private const string TestAttributeValueColumnId = "Parameter";
        private const string TestAttributeValueColumnLabel = "Test Value";
        private const string TestAttributeValueMaxRecordsColumnLabel = "Test Max. Records";

        /// <summary>
        /// In text selection mode the presenter handles commands itself. With exactly one row
        /// selected, that row's owner handles them. With no rows or several rows selected, there is
        /// no target.
        /// </summary>
        public override ICommandTarget CommandTarget => IsInTextSelectionMode ? this : SelectedItems.Count() == 1 ? SelectedItems.Single().Object.TestValueOwner : null;

        public override void RefreshData(IEnumerable<TestInputEntry> newObjects) {
            // The root items are copied with ToList before removal, so the collection is not
            // changed while it is being enumerated.
            RootItems.ToList().Apply(x => RemoveRootItem(x));
            if (newObjects != null) {
                var newItems = new List<DataGridItem<TestInputEntry>>();
                newObjects.Where(x => ItemIsValid(newObjects, x)).Apply(x => newItems.Add(AddRootItem(x)));
                // When newObjects is null, the old rows are still removed but SortedItems keeps
                // its previous collection.
                SortedItems = new ObservableCollection<DataGridItem<TestInputEntry>>(newItems);
            }
            RefreshRows();
        }

        protected override void OnCellValueChanged(DataGridItem<TestInputEntry> row, DataGridColumn column, string newValue) {
            base.OnCellValueChanged(row, column, newValue);
        }

        protected override bool ItemIsValid(IEnumerable<TestInputEntry> newObjects, TestInputEntry testInputEntry) {
            // Every owner must be loaded. A TestAttributeValue is accepted even when the testable
            // object does not list it; any other owner must be among the object's current test
            // value owners.
            return testInputEntry.TestValueOwner.AsAbstractObject.IsLoaded && (testInputEntry.TestValueOwner is TestAttributeValue || testableObject.GetTestValueOwners().Contains(testInputEntry.TestValueOwner));
        }

        protected override DataGridCellEditionInfo GetCellEditionInfo(DataGridItem<TestInputEntry> row, DataGridColumn column) {
            // Only the test value column is editable; every other column gets the default edition
            // info.
            return column.Id == TestInputValueColumnId ? base.GetCellEditionInfo(row, column) : default(DataGridCellEditionInfo);
        }

        protected override CellDecoration GetCellDecoration(DataGridItem<TestInputEntry> row, DataGridColumn column) {
            // Only the parameter column keeps the base decoration.
            if (column.Id == TestInputParameterColumnId) {
                return base.GetCellDecoration(row, column);
            }

            return CellDecoration.None;
        }

        protected override PredefinedValue[] GetCellEditionPredefinedValues(DataGridItem<TestInputEntry> row, DataGridColumn column) {
            // Predefined values are offered only for the test value column; any other column
            // gets an empty array.
            return column.Id == TestInputValueColumnId ? base.GetCellEditionPredefinedValues(row, column) : [];
        }

        protected override void OnSelectionChanged() {
            base.OnSelectionChanged();
            // The command target depends on the selection, so listeners are told after every
            // selection change.
            OnCommandTargetChanged();
        }

        protected override void InnerRefreshView() {
            if (previousViewGeneration != testableObject.AsAbstractObject.ViewGeneration) {
                previousViewGeneration = testableObject.AsAbstractObject.ViewGeneration;

                var newObjects = testableObject.GetTestValueOwners();
                // The order is ignored: rows for owners B, A against owners A, B count as
                // unchanged and take the else branch.
                if (!RootItems.Select(x => x.Object.TestValueOwner).HasSameElementsIgnoreOrder(newObjects)) {
                    propertyDict.Clear();
                    // The Select is lazy, so properties are created and added to propertyDict only
                    // when RefreshData enumerates it. It must be enumerated once, because Add
                    // throws on a key that is already present.
                    var newEntries = newObjects.Select(testOwner => {
                        var property = new Property(this, TestValueGenericPropertyDescriptor.Instance, testOwner.AsAbstractObject);
                        propertyDict.Add(testOwner, property);
                        // The delegates read the captured property each time they run, so
                        // displayed values follow later property state.
                        return new TestInputEntry(testOwner, () => property.ValueStringRepresentation, () => property.GetToolTip());
                    });
                    RefreshData(newEntries);
                } else {
                    // The indexer overwrites each owner's entry with a new Property, so the values
                    // shown are recomputed without rebuilding the rows.
                    newObjects.Apply(testOwner => propertyDict[testOwner] = new Property(this, TestValueGenericPropertyDescriptor.Instance, testOwner.AsAbstractObject));
                    RefreshRows();
                }
            }
            
            base.InnerRefreshView();
        }

        protected override DataGridTelemetry GetTelemetryData() {
            return dataGridTelemetry;
        }

        protected override void SetupDataGridColumns() {
            // Query objects get a 0.3/0.7 split between the two columns; other objects get
            // 0.5/0.5. Both comparers return 0, so every row compares equal when sorting by either
            // column.
            AddColumn(
                new DataGridColumn(TestAttributeValueColumnLabel, TestAttributeValueColumnId, TestInputParameterColumnId, false, false,
                    new GridDimension(testableObject is AbstractQuery ? 0.3 : 0.5), null
                ), delegate (TestInputEntry first, TestInputEntry second) { return 0; }
            );

            AddColumn(
                new DataGridPropertyColumn("TestValue", $"{TestAttributeValueColumnLabel}", TestInputValueColumnId, TestValueGenericPropertyDescriptor.Instance,
                    new GridDimension(testableObject is AbstractQuery ? 0.7 : 0.5), null),
                delegate (TestInputEntry first, TestInputEntry second) { return 0; }
            );
        }

        protected override DataGridFooter OnGetFooter() {
            // The footer takes a whole number from 1 to int.MaxValue, seeded with the value passed
            // to the constructor. When showFooterInput is false, the base footer is used instead.
            return showFooterInput ? new DataGridFooter {
                input = new DataGridFooterInput {
                    label = TestAttributeValueMaxRecordsColumnLabel,
                    type = DataGridFooterInputType.Number,
                    numberInputOptions = new DataGridFooterNumberInputOptions {
                        minValue = 1,
                        maxValue = int.MaxValue
                    },
                    value = footerInputValue
                }
            } : base.OnGetFooter();
        }

        protected override void OnFooterInputValueChanged(string newValue) {
            // Edits are only forwarded to subscribers; with no subscribers nothing happens.
            DataGridFooterInputValueChanged?.Invoke(newValue);
        }

        protected override IProperty GetProperty(DataGridItem<TestInputEntry> row, DataGridColumn column) {
            // Returns null for an owner that has no cached property.
            propertyDict.TryGetValue(row.Object.TestValueOwner, out Property property);
            return property;
        }

        public override string LocationNameForTelemetry {
            get {
                // Telemetry location is taken from the parent presenter.
                return ParentPresenter.LocationNameForTelemetry;
            }
        }

        public event Action<string> DataGridFooterInputValueChanged;
    }
}
