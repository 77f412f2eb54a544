/*
 * Keeps a single-record table's property list, table operations and derived caption and value
 * widths in step with its display-column setting. The property list is built once under a lock,
 * from five inherited descriptors followed by the specific ones. During a refresh, changes to
 * columns, widths or default styles rebuild the layout and recompute the effective caption width
 * from the first cell. In two-column mode they also recompute a value width in columns, then raise
 * the preview generation of every cell. Verification adds a missing-content check, and drops are
 * accepted only while the table has no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.TableOperations;
using ServiceStudio.Model.TableOperations.LayoutGridView;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Verify.Extensions;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractSingleRecordTable : AbstractTable, IAbstractSingleRecordTable
        {
            /// <summary>
            /// Static caches, so every instance of every subclass shares one list, which is filled
            /// lazily on the first read of PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type keeps two threads from building the lists at the same
                    // time.
                    lock (typeof(AbstractSingleRecordTable))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties =
                            [
                                CellHeightPropertyDescriptor,
                                CellSpacingPropertyDescriptor,
                                WidthPropertyDescriptor,
                                MarginLeftPropertyDescriptor,
                                MarginTopPropertyDescriptor,
                            ];
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = [];
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Runs after both ranges are appended, so the reordering sees the
                            // complete list.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // A rename makes every AjaxRefresh node that targets this widget drop its cached
                // self-verification, so it verifies again.
                if (metadata == NamePropertyMetadata)
                {
                    ReferersOfType<Nodes.AjaxRefresh>()
                        .Where(e => e.WidgetOrWebBlock == this)
                        .Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(DisplayColumnsPropertyMetadata))
                {
                    // The layout-change hook runs before the rebuild, and also recomputes the
                    // caption and value widths.
                    OnTableLayoutChange();
                    TableOperations.RebuildTableLayoutAndNormalizeTable();
                }

                // Width inputs changed, so the derived caption and value widths are recomputed
                // without a full layout rebuild.
                if (wasSet(CaptionWidthPropertyMetadata) || wasSet(WidthPropertyMetadata))
                {
                    InvalidateCaptionAndValueWidth();
                }
                
                if (wasSet(WidthPropertyMetadata) ||
                    wasSet(CaptionWidthPropertyMetadata) ||
                    wasSet(DisplayColumnsPropertyMetadata) ||
                    wasSet(GetDefaultCaptionStylePropertyMetadata()) || 
                    wasSet(GetDefaultValueStylePropertyMetadata()))
                {
                    // Every cell of every row is marked changed, because any of these properties
                    // can alter how each cell previews.
                    foreach (AbstractCell cell in AllRows.SelectMany(row => row.AllCells))
                    {
                        cell.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    }
                }
            }

            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                this.VerifyMissingWidgetContent(addMessage);
            }

            public override bool IsInDualColumnDisplay
            {
                get { return DisplayColumns == DisplayColumns.Two; }
            }

            public new ISingleRecordTableOperations TableOperations
            {
                get { return (ISingleRecordTableOperations)base.TableOperations; }
            }

            protected override ITableOperations CreateTableOperations(TableLayoutView layoutView)
            {
                // Only DisplayColumns.One gives single-column operations; any other value gives
                // the dual-column ones.
                if (DisplayColumns == DisplayColumns.One)
                    return new SingleColumn(layoutView, this);

                return new DualColumn(layoutView, this);
            }

            public override void OnTableLayoutChange()
            {
                base.OnTableLayoutChange();
                InvalidateCaptionAndValueWidth();
            }

            private void InvalidateCaptionAndValueWidth()
            {
                // With no rows, or a first row with no cells, the derived widths keep their
                // previous values.
                AbstractRow? firstRow = AllRows.FirstOrDefault();
                if (firstRow == null)
                    return;

                AbstractCell? cell = firstRow.AllCells.FirstOrDefault();
                if (cell == null)
                    return;

                // The first cell's grid layout stands for the caption width of the whole table.
                EffectiveCaptionWidth = cell.GridLayout.ComputeEffectiveWidth();
                // In one-column mode ValueWidth and EffectiveValueWidth are left untouched.
                if (DisplayColumns == DisplayColumns.Two)
                {
                    ValueWidth = ComputeValueWidth();
                    // Fixed when the computed value width is a col measure, otherwise Auto.
                    EffectiveValueWidth = AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(ValueWidth, "col")
                        ? EffectiveWidthType.Fixed
                        : EffectiveWidthType.Auto;
                }
            }

            private string? ComputeValueWidth()
            {
                // A value width is derived only when the caption has a fixed width.
                if (EffectiveCaptionWidth != EffectiveWidthType.Fixed)
                {
                    return null;
                }
                
                // -1 means the table width cannot be expressed in columns.
                int width = GetWidthIfInCols();
                if (width == -1)
                {
                    return null;
                }

                // Two captions and two values share the width. For width 12 and caption 2: 12 - 4
                // = 8, and 8 / 2 gives "4 col". For width 5 and caption 2 only 1 column is left,
                // which is below 2, so null is returned. Integer division floors odd remainders,
                // so 7 gives (7 - 4) / 2 = 1.
                int captionSize = (int)AbstractGridLayoutHelper.GetMeasureValue(CaptionWidth, "col");
                if (width - 2 * captionSize >= 2)
                {
                    return AbstractGridLayoutHelper.FormatSize((width - 2 * captionSize) / 2, "col");
                }

                return null;
            }

            /// <summary>
            /// Returns an explicit col width, otherwise the parent's width in columns when the
            /// table fills its parent, otherwise -1.
            /// </summary>
            private int GetWidthIfInCols()
            {
                if (AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(Width, "col"))
                {
                    return (int) AbstractGridLayoutHelper.GetMeasureValue(Width, "col");
                }
                if (!GridLayout.IsWidthFillParent())
                {
                    return -1;
                }
                return GridLayout.GetParentWidthIfInCols();
            }

            public override bool CanDropInside()
            {
                // Only an empty table accepts content dropped inside it.
                return RowCount == 0;
            }
        }
    }
}
