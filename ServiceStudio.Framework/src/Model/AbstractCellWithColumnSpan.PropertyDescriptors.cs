/*
 * Defines the column span as a nullable integer property of the cell. Writes go through
 * SetColumnSpan, which takes the write lock, records an undo change through the static getter and
 * setter delegates, stores the value and raises an update for ColumnSpanPropertyMetadata. The
 * descriptor ties the name "ColumnSpan" and the label "Column Span" to the ColumnSpan property, so
 * edits made through the descriptor follow the same path. Properties and GetPropertyByName add
 * this descriptor to what the base class lists and resolves.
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
        public abstract partial class AbstractCellWithColumnSpan
        {
            /// <summary>
            /// Cached per instance rather than static, and filled on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Property Definitions

            private void SetColumnSpan(int? value, SetReason reason = SetReason.PropertyChanged)
            {
                // Returns early when the value is unchanged, so a no-op assignment records no undo
                // step and raises no update.
                if (_columnSpan != value)
                {
                    // The lock covers the undo record, the field write and the update together;
                    // the finally block releases it even if one of them throws.
                    this.EnterWriteLock();

                    try
                    {
                        // The undo change is recorded before the field is overwritten, so it
                        // captures the old value.
                        Operations.CreateChangeField(this, _columnSpanGetter, _columnSpanSetter, ColumnSpanPropertyDescriptor.PropertyCSharpType);
                        _columnSpan = value;
                        // Raised after the field is written, so a listener reads the new value.
                        this.OnPropertyUpdate(ColumnSpanPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Reads return the raw field, where null means the default single column; every write
            /// goes through SetColumnSpan.
            /// </summary>
            public int? ColumnSpan { get => _columnSpan; set => SetColumnSpan(value); }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // A null check guards the cache, so base.Properties is read only once for each
                    // instance.
                    if (properties == null)
                    {
                        // Built once on first read and cached; the column span descriptor is
                        // appended after every descriptor the base class lists.
                        properties = base.Properties.Concat(new[] { ColumnSpanPropertyDescriptor }).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Compared with an exact string match against "ColumnSpan"; any other name, including
            /// a different casing, goes to the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == ColumnSpanPropertyDescriptor.Name)
                {
                    return ColumnSpanPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }


            /// <summary>
            /// Gives the undo record raw access to the field for reading the old value without
            /// going through SetColumnSpan.
            /// </summary>
            private static readonly global::System.Func<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnSpan, int?> _columnSpanGetter = obj => obj._columnSpan;

            /// <summary>
            /// Writes the raw field directly, so undo and redo restore the value without recording
            /// another change.
            /// </summary>
            private static readonly global::System.Action<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnSpan, int?> _columnSpanSetter = (obj, val) => obj._columnSpan = (global::System.Nullable<int>)val;

            /// <summary>
            /// The metadata object used by ShouldSerialize, ShouldSave, wasSet and OnPropertyUpdate
            /// to identify this property.
            /// </summary>
            public static readonly PropertyMetadata ColumnSpanPropertyMetadata = new PropertyMetadata("ColumnSpan", "ColumnSpan", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// The default-value function returns null, which matches the unset form, and the
            /// getter and setter use ColumnSpan, so descriptor writes record undo steps.
            /// </summary>
            public static readonly NullableIntegerPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnSpan> ColumnSpanPropertyDescriptor
                = new NullableIntegerPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractCellWithColumnSpan>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Integer,
                        nameof(ColumnSpan),
                        "Column Span",
                        null,
                        null,
                        false, false, false, true, true, true, false,
                        obj => (null as int?),
                        null), o =>
                            ColumnSpanPropertyMetadata, obj => obj.ColumnSpan, (obj, val) => obj.ColumnSpan = val);

            #endregion
        }
    }
}
