/*
 * Gives a table body cell its visitor dispatch, its "td" tag, its own Width property and the lists
 * of property descriptors it exposes. During a merge, Width is copied from the matched foreign
 * cell unless the match says to skip it, and when Width was set, a Width update event is raised.
 * After a refresh in which Width was set, the preview generation of the cell and of its referers
 * is raised. The descriptor lists are static, built on first use and shared by every TableCell.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Diagnostics;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		// Represents a Table Body cell.
		public sealed partial class TableCell
		{
			/// <summary>
			/// Static caches shared by all TableCell instances: the inherited descriptors, the
			/// Width-only specific list and the combined, reordered list.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				// Double dispatch: calling OnEnter with this picks the visitor's TableCell
				// overload.
				return visitor.OnEnter(this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit(this);
			}

			[DebuggerNonUserCode]
            public override string HtmlTag =>
                "td";

            #region Merge

            /// <summary>
            /// The base raises events for the inherited properties; only Width, which this class
            /// adds, is handled here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(WidthPropertyMetadata))
				{
					OnPropertyUpdate(WidthPropertyMetadata);
				}
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				// The cast assumes the matched foreign object is also a TableCell; any other type
				// throws InvalidCastException.
				TableCell foreignCell = (TableCell)Match.ForeignObject;
				// A skipped Width is added to the caller's set and keeps its local value;
				// otherwise the foreign value is applied with SetReason.Merge.
				if (Match.SkipProperty(WidthPropertyMetadata))
				{
					skippedProperties.Add(WidthPropertyMetadata);
				}
				else
				{
					SetWidth(foreignCell.Width, SetReason.Merge);
				}
			}

			#endregion

			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// A cell with an empty name is left out of scope.
				return ((Name.IsEmpty()));
			}

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new TableCellScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new TableCellScopeCache(this);
			}

			#region Refresh State

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// A changed Width invalidates the cell's own preview and also the previews of
				// objects that refer to it.
				if (wasSet(WidthPropertyMetadata))
				{
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			#endregion

			protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection 
			{
				get 
				{
					// Built on first access and reused afterwards; it holds only the Width
					// descriptor.
					return specificProperties ?? (specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> 
					{
						WidthPropertyDescriptor
					});
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type object makes concurrent first calls build the shared
					// lists only once.
					lock (typeof(TableCell))
					{
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                            {
                                AbstractCell.NamePropertyDescriptor,
                                AbstractCell.HeightPropertyDescriptor,
                                AbstractCell.VerticalAlignmentPropertyDescriptor,
                                AbstractCell.StylePropertyDescriptor,
                                AbstractCellWithColumnSpan.ColumnSpanPropertyDescriptor,
                                AbstractCellWithColumnAndRowSpan.RowSpanPropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Inherited descriptors come first, then Width, then the reorder. For
                            // example, Name, Height, VerticalAlignment, Style, ColumnSpan,
                            // RowSpan, Width becomes Name, Width, Height, ... after this class's
                            // MoveBefore step.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
			}

            public override PropertyDescriptor GetStyleProperty() =>
                AbstractCell.StylePropertyDescriptor;

            public override AbstractRow GetParentRow() => Parent;

            /// <summary>
            /// The position is found by searching the parent row's Cells collection for this cell.
            /// </summary>
            public override int IndexInRowCellsCollection =>
                Parent.Cells.IndexOf(this);

		    public override string GetWidth() => Width;

		    protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);
                // Runs after the base reorder, so Width ends up just before Height whatever the
                // base did.
                properties.MoveBefore(WidthPropertyDescriptor, AbstractCell.HeightPropertyDescriptor);
            }
        }

    }

}
