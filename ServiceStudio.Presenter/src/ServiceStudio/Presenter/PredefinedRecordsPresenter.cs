/*
 * Shows an entity's sample record as a one-row data grid with one column per entity attribute. The
 * constructor sets up the view and then refreshes it. Each refresh compares the entity's view
 * generation with the last one rendered. When it changed, or a refresh is forced, the columns are
 * rebuilt if they no longer match the attributes by position, id and display name, and the row is
 * rebuilt from the sample record. Each cell is a property made from one attribute value; a nested
 * factory picks its descriptor by the value's concrete type.
 */
#region

using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.View;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Expressions;

#endregion

namespace ServiceStudio.Presenter
{
    public class PredefinedRecordsPresenter : AbstractDataGridWithPropertiesPresenter<PredefinedRecordEntry>, IPredefinedRecordsPresenter
    {
        // Prefix of the column names; each attribute column adds a running counter.
        private const string ColumnId = "Column"; // chosen: the tree holds no value for this
        private readonly AbstractEntity entity;
        /// <summary>
        /// Last view generation rendered, -1 before the first refresh; InnerRefreshView rebuilds
        /// only when the entity's generation differs from it or ForceRefresh is set.
        /// </summary>
        private long currentModelGeneration = -1;

        /// <summary>
        /// Returned through NoColumnsMessage for a grid with no columns, which here means an entity
        /// without attributes.
        /// </summary>
        private const string EmptyMessage = "To set an example record, start by adding attributes to the entity.";
        
        public PredefinedRecordsPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext,
                                          IDataGridView view, AbstractEntity entity) :
            base(id, parentPresenter, mergeContext, view)
        {
            this.entity = entity;

            // The view is set up before the first refresh fills it with columns and the row.
            SetupView();
            RefreshView();
        }

        public override AbstractObject ObjectInEdition
        {
            get { return entity;  }
        }

        protected override bool IsEditionEnabled
        {
            // Columns read this only when they are built, and AreColumnsOutdated checks ids and
            // names only, so a change in read-only state reaches existing columns only when they
            // are rebuilt for another reason.
            get { return !ObjectInEdition.IsReadOnly; }
        }

        protected override bool UseVirtualization
        {
            get { return false;
            }
        }

        protected override bool IsTableLayoutFixed
        {
            get { return false; }
        }

        protected override DisplayMode DisplayMode
        {
            get { return DisplayMode.Shell; }
        }

        protected override string NoColumnsMessage
        {
            get { return EmptyMessage; }
        }

        protected override DataGridTelemetry GetTelemetryData()
        {
            return new DataGridTelemetry
            {
                area = "PredefinedRecords",
                label = "Records_Grid"
            };
        }

        protected override void SetupDataGridColumns()
        {
            // Gives each column a name in attribute order, e.g. the third attribute gets
            // "Column2".
            int nameCounter = 0;

            foreach (var attribute in entity.EntityAttributes)
            {
                string id = attribute.Key.ToString();
                var columnName = attribute.DisplayName;

                // The id is the attribute key as text, which GetProperty and AreColumnsOutdated
                // match on; the edit and read-only flags are always opposite, and the width is
                // fixed at 142.
                var column = new DataGridColumn(id, columnName, string.Format (ColumnId + "{0}", nameCounter++), IsEditionEnabled, !IsEditionEnabled, new GridDimension (142), null);

                // The comparer treats every pair of rows as equal.
                AddColumn(column, 
                          (first, second) => { return 0; });
            }
        }

        private PredefinedRecordEntry CreatePredefinedRecordEntry(AbstractPredefinedRecord record)
        {
            // Values are sorted with their default ordering, and GetProperty picks a value by
            // column position, so this order is what lines a value up with its column.
            var attributesProperties = from value in record.GetAttributeValues().OrderBy(av => av)
                                       select CreatePropertyFromAttributeValue(value);                                      
            return new PredefinedRecordEntry(record, attributesProperties);
        }

        protected override void InnerRefreshView()
        {
            base.InnerRefreshView();

            long oldModelGeneration = currentModelGeneration;
            long newModelGeneration = ObjectInEdition.ViewGeneration;
            
            // Rebuild only when the entity's generation moved or a refresh is forced; otherwise
            // the current grid stays as it is.
            if(! newModelGeneration.Equals(oldModelGeneration) || ForceRefresh)
            {
                currentModelGeneration = ObjectInEdition.ViewGeneration;
                
                if(AreColumnsOutdated())
                {
                    //We need to refresh the data before refreshing the columns to make sure the table doesn't break
                    if (Columns.Count() < entity.EntityAttributes.Count())
                    {
                        // Only when attributes were added, e.g. 2 columns and 3 attributes; after
                        // removals or renames the old row stays until the final refresh below.
                        RefreshData(Enumerable.Empty<PredefinedRecordEntry>());
                    }

                    ClearColumns();
                    
                    SetupDataGridColumns();
                    
                    RefreshColumns();
                }

                // The grid always ends up with exactly one row, built fresh from the entity's
                // sample record.
                RefreshData(CreatePredefinedRecordEntry(entity.GetSampleRecord().AndCheckNotNull()).ToEnumerable());
            }
        }

        protected override IProperty GetProperty(DataGridItem<PredefinedRecordEntry> row, DataGridColumn column)
        {
            // Finds the column's position by id and takes the property at that position, e.g. the
            // second column reads the second value in the row's sorted sequence.
            return row.Object.AttributePropertyValues.ElementAt(Columns.IndexOf(col => col.Id == column.Id));
        }

        private bool AreColumnsOutdated ()
        {
            // A count mismatch means an attribute was added or removed, so no per-column check is
            // needed.
            if (entity.EntityAttributes.Count() != Columns.Count)
            {
                return true;
            }

            // Compares position by position, so attributes that were only reordered still count as
            // outdated.
            for (int index = 0; index < Columns.Count; index++)
            {
                DataGridColumn column = Columns.ElementAt(index);
                AbstractEntityAttribute entityAttribute = entity.EntityAttributes.ElementAt(index);

                if (column.Id != entityAttribute.Key.ToString() || column.HeaderName != entityAttribute.DisplayName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Telemetry reports the parent presenter's location.
        /// </summary>
        public override string LocationNameForTelemetry => ParentPresenter.LocationNameForTelemetry;

        private IProperty CreatePropertyFromAttributeValue(AbstractAttributeValue attributeValue)
        {
            // Every value gets the sample-record value descriptor; the factory casts it to the
            // shape that the value's type needs.
            return PropertyFactory.CreateAttributeProperty(this, attributeValue, AbstractSampleRecordAttributeValue.ValuePropertyDescriptor);
        }

        private static class PropertyFactory
        {
            public static IProperty CreateAttributeProperty(IPredefinedRecordsPresenter presenter, AbstractAttributeValue attributeValue, PropertyDescriptor valuePropertyDescriptor)
            {
                // Expected-record values are tested first and static-record values second; both
                // get expression-typed descriptors and use the value's own parent as owner.
                var expectedRecordAttributeValue = attributeValue as ExpectedRecordAttributeValue;
                if(expectedRecordAttributeValue != null)
                {
                    return new Property(
                        presenter,
                        new AbstractAttributeValueWrapperPropertyDescriptor<ExpectedRecord, ExpectedRecordAttributeValue, AbstractExpression>(
                                expectedRecordAttributeValue, (PropertyDescriptor<ExpectedRecordAttributeValue, AbstractExpression>) valuePropertyDescriptor),
                        attributeValue.GetParent()
                    );
                }
                var staticRecordAttributeValue = attributeValue as AbstractStaticRecordAttributeValue;
                if(staticRecordAttributeValue != null)
                {
                    return new Property(
                        presenter,
                        new AbstractAttributeValueWrapperPropertyDescriptor<AbstractStaticRecord, AbstractStaticRecordAttributeValue, AbstractExpression>(
                            staticRecordAttributeValue, (PropertyDescriptor<AbstractStaticRecordAttributeValue, AbstractExpression>) valuePropertyDescriptor),
                            attributeValue.GetParent()
                    );
                }
                // Any other value is cast to a sample-record value, with a string-typed descriptor
                // and the edited entity as owner; a value of another type fails this cast.
                return new Property(
                    presenter,
                    new AbstractAttributeValueWrapperPropertyDescriptor<AbstractSampleRecord, AbstractSampleRecordAttributeValue, string>(
                        (AbstractSampleRecordAttributeValue)attributeValue, (PropertyDescriptor<AbstractSampleRecordAttributeValue, string>) valuePropertyDescriptor),
                        presenter.ObjectInEdition
                );
            }
        }

        
    }
}
