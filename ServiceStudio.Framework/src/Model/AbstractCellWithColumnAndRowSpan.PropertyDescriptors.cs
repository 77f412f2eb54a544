/*
 * Defines the RowSpan property: its guarded setter, its metadata and descriptor, and its place in
 * the per-instance property list and in name lookup. Writes through the property or the descriptor
 * all go through SetRowSpan. SetRowSpan changes the field under the write lock, records the change
 * and raises the update event.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Undo;
using IWidget = BridaNia.Model.UI.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnAndRowSpan
        {
            /// <summary>
            /// This cache belongs to each instance, unlike the static lists, and is filled on first
            /// read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Property Definitions

            private void SetRowSpan(int? value, SetReason reason = SetReason.PropertyChanged)
            {
                // Equal values do nothing: no lock is taken, no change is recorded and no event is
                // raised.
                if (_rowSpan != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        // The change is registered while _rowSpan still holds the old value. The
                        // getter and setter passed in let the record read and write the field
                        // directly.
                        Operations.CreateChangeField(this, _rowSpanGetter, _rowSpanSetter, RowSpanPropertyDescriptor.PropertyCSharpType);
                        _rowSpan = value;
                        // The event fires after the new value is stored, still inside the lock.
                        this.OnPropertyUpdate(RowSpanPropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even if recording or the event throws.
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The public setter always uses the default reason, PropertyChanged.
            /// </summary>
            public int? RowSpan { get => _rowSpan; set => SetRowSpan(value); }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The base descriptors come first and RowSpan last. The result is stored
                        // as an array, so later reads return the same sequence.
                        properties = base.Properties.Concat(new[] { RowSpanPropertyDescriptor }).ToArray();
                    }

                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // A name equal to "RowSpan" gets this class's descriptor, and every other name
                // goes to the base lookup.
                if (name == RowSpanPropertyDescriptor.Name)
                {
                    return RowSpanPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }


            /// <summary>
            /// These static accessors touch _rowSpan directly, bypassing the lock, the equality
            /// check and the event.
            /// </summary>
            private static readonly global::System.Func<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan, int?> _rowSpanGetter = obj => obj._rowSpan;

            private static readonly global::System.Action<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan, int?> _rowSpanSetter = (obj, val) => obj._rowSpan = (global::System.Nullable<int>)val;

            public static readonly PropertyMetadata RowSpanPropertyMetadata = new PropertyMetadata("RowSpan", "RowSpan", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Declares an Integer property named RowSpan, shown as "Row Span", whose default-value
            /// function returns null. Reads and writes use the RowSpan property, so edits made
            /// through the descriptor still go through SetRowSpan.
            /// </summary>
            public static readonly NullableIntegerPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan> RowSpanPropertyDescriptor
                = new NullableIntegerPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Integer,
                        nameof(RowSpan),
                        "Row Span",
                        null,
                        null,
                        false, false, false, true, true, true, false,
                        obj => (null as int?),
                        null), o =>
                            RowSpanPropertyMetadata, obj => obj.RowSpan, (obj, val) => obj.RowSpan = val);

            #endregion
        }
    }
}
