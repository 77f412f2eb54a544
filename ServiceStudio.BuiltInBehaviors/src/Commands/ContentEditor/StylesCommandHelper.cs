/*
 * Provides helpers and commands for the content editor's style and table actions. The style
 * helpers write CSS properties into a widget's custom style. Formatting commands toggle a property
 * between an "on" value and its default. Legacy wrappers expose a bare widget as a command target
 * with lazily built parent and child links. Table commands turn each kind of editor selection into
 * a TableCommandTarget, gate execution on the kind of table found, and use that target to resolve
 * the common table and the selected cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.BuiltInBehaviors.Styles;
using ServiceStudio.Commands.ContentEditor;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Commands.ContentEditor
{
	internal static class StylesCommandsHelper
	{
		/// <summary>
		/// Only a lone target whose widget reports a non-null style property counts as executable;
		/// with several targets, FirstIfSingleOrDefault is expected to yield nothing.
		/// </summary>
		internal static bool CanExecute(this IEnumerable<IWidgetCommandTarget> target)
		{
			return target.FirstIfSingleOrDefault()?.Widget?.GetStyleProperty() != null;
		}

		internal static void SetAlignment(AbstractWidget widget, string textAlign)
		{
			// Builds a one-entry dictionary so only text-align is merged into the existing custom
			// style; other declarations already in CustomStyle are passed through
			// UpdateCustomStyle.
			CssPropertyDictionary style = new CssPropertyDictionary
			{
				{CssProperty.TextAlign.ToHtml(), textAlign}
			};
			widget.CustomStyle = StylesGenerator.UpdateCustomStyle(widget.CustomStyle, style, true);
		}

		/// <summary>
		/// Toggles a formatting property on exactly one widget; Single throws if the target holds
		/// zero or several entries. For a text widget it returns the result of merging with
		/// siblings, otherwise null.
		/// </summary>
		internal static CommandResult ExecuteFormattingCommand(this IEnumerable<IWidgetCommandTarget> target,
			IPresenter targetPresenter,
			CssProperty formattingProperty)
		{
			var widget = target.Single().Widget;
			var style = new CssPropertyDictionary();
			var propertyCss = ToCss(formattingProperty);
			// Reads the property's current value from the widget's own inline style only, not from
			// inherited or class-based CSS.
			var currentValue = SimpleCssRulesParser.ParseRule(widget.CustomStyle).GetValueOrDefault(propertyCss.First);
			// When the value already matches the "on" value, the default is written instead. For
			// FontWeight, a current "bold" becomes "normal", while a missing or other value
			// becomes "bold".
			if (currentValue != null && currentValue == propertyCss.Second)
			{
				propertyCss = ToCss(formattingProperty, withDefaults: true);
			}
			style[propertyCss.First] = propertyCss.Second;
			widget.CustomStyle = StylesGenerator.UpdateCustomStyle(widget.CustomStyle, style, true);

			return (widget as ITextWidget)?.TryMergeWithSiblings();
		}
		
		/// <summary>
		/// Maps a property to its CSS name and value. withDefaults picks the value that turns the
		/// formatting off. Any property outside the four listed cases throws.
		/// </summary>
		private static Pair<string, string> ToCss(this CssProperty property, bool withDefaults = false)
		{
			return property switch
			{
				CssProperty.TextAlign => Pair.Create(CssProperty.TextAlign.ToHtml(),
					withDefaults ? "normal" : "bold"),
				CssProperty.FontWeight => Pair.Create(CssProperty.FontWeight.ToHtml(),
					withDefaults ? "normal" : "bold"),
				CssProperty.FontStyle => Pair.Create(CssProperty.FontStyle.ToHtml(),
					withDefaults ? "normal" : "italic"),
				CssProperty.TextDecoration => Pair.Create(CssProperty.TextDecoration.ToHtml(),
					withDefaults ? "none" : "underline"),
				_ => throw new InvalidOperationException("Unknown property value: " + property)
			};
		}

		/// <summary>
		/// Minimal context provider for legacy wrappers: computed CSS lookups are empty or throw,
		/// and only block detection gives a real answer.
		/// </summary>
		private class DummyLegacyHtmlContextProvider : IHtmlContextProvider
		{
			public static DummyLegacyHtmlContextProvider Instance = new DummyLegacyHtmlContextProvider();

			CssPropertyDictionaryWithSource IHtmlContextProvider.GetCssProperties(
				IHtmlElementContext element,
				bool includeInherited)
			{
				// Returns an empty set regardless of element or inheritance flag, so callers see
				// no computed CSS.
				return new CssPropertyDictionaryWithSource();
			}

			CssPropertyDictionaryWithSource IHtmlContextProvider.GetCssPropertiesIfClassApplied(
				IHtmlElementContext element,
				string cssClass)
			{
				throw new InvalidOperationException();
			}

			string IHtmlContextProvider.GetCssPropertyValue(
				IHtmlElementContext context,
				CssProperty property)
			{
				throw new InvalidOperationException();
			}

			CssPropertyValue IHtmlContextProvider.GetCssProperty(
				IHtmlElementContext context,
				CssProperty property,
				bool includeInherited)
			{
				throw new InvalidOperationException();
			}

			bool IHtmlContextProvider.HasCssPropertyValue(
				IHtmlElementContext context,
				CssProperty property)
			{
				throw new InvalidOperationException();
			}

			/// <summary>
			/// Assumes the context is an IWidgetCommandTarget; any other implementation fails the
			/// cast. Containers and cells are treated as blocks.
			/// </summary>
			bool IHtmlContextProvider.BehavesAsBlock(IHtmlElementContext context)
			{
				var widget = ((IWidgetCommandTarget)context).Widget;
				return widget is Container || widget is AbstractCell;
			}
		}

		/// <summary>
		/// Wraps a plain widget as an IWidgetCommandTarget so HTML-context logic can walk the
		/// widget tree.
		/// </summary>
		internal class DummyLegacyWidgetCommandTarget : IWidgetCommandTarget
		{
			private readonly AbstractWidget Widget;
			/// <summary>
			/// Parent and children are built on first access and cached, so later changes to the
			/// widget tree are not reflected in an existing wrapper.
			/// </summary>
			private IWidgetCommandTarget parent;
			private IEnumerable<IWidgetCommandTarget> children;

			public DummyLegacyWidgetCommandTarget(
				AbstractWidget widget)
			{
				Widget = widget;
			}

			AbstractWidget IWidgetCommandTarget.Widget => Widget;

			IWidgetCommandTarget IWidgetCommandTarget.Parent
			{
				get
				{
					if (parent == null)
					{
						// Wraps the widget's parent in a new wrapper; the cast requires that
						// parent to be an AbstractWidget.
						parent = new DummyLegacyWidgetCommandTarget((AbstractWidget)Widget.GetParent());
					}
					return parent;
				}
			}

			private IEnumerable<IWidgetCommandTarget> Children
			{
				get
				{
					if (children == null)
					{
						// Children are sorted by their index in the parent sequence and
						// materialised into an array. This keeps the order stable and avoids
						// re-wrapping on each enumeration.
						children = Widget
							.GetChildWidgets()
							.OrderBy(w => w.GetIndexInParentSequence())
							.Select(c => new DummyLegacyWidgetCommandTarget(c))
							.ToArray();
					}
					return children;
				}
			}

			IEnumerable<IWidgetCommandTarget> IWidgetCommandTarget.Children => Children;

			/// <summary>
			/// Returns the same ordered, cached sequence as Children.
			/// </summary>
			IEnumerable<IWidgetCommandTarget> IWidgetCommandTarget.GetChildrenInOrder()
			{
				return Children;
			}

			ICommandTarget ICommandTargetWrapper.WrappedCommandTarget => this;

			string IHtmlElementContext.HtmlId => Widget?.Key?.ToString();

			IHtmlContextProvider IHtmlElementContext.Provider => DummyLegacyHtmlContextProvider.Instance;

			BridaNia.Model.IModelServices ServiceStudio.PluginAPI.Model.IContext.ModelServices => Runtime.Instance.ModelServices;

			/// <summary>
			/// Two wrappers are equal when their wrapped widgets compare equal with ==, so
			/// separately created wrappers for one widget match.
			/// </summary>
			public override bool Equals(object obj)
			{
				var target = obj as DummyLegacyWidgetCommandTarget;
				return target != null && Widget == target.Widget;
			}

			public override int GetHashCode()
			{
				// Hash follows the wrapped widget, consistent with Equals.
				return Widget.SafeGetHashCode();
			}

			ESpace ICommandTarget.OwnerESpace => Widget.OwnerESpace;
		}
	}

	/// <summary>
	/// Base for table commands. Each nested InnerCommand adapts one kind of editor target into a
	/// TableCommandTarget that reaches this class's checks.
	/// </summary>
	public abstract class TableCommand<TConcreteCommand> : MultipleTargetCommand<TConcreteCommand, TableCommandTarget>, ITableCommand
		where TConcreteCommand : TableCommand<TConcreteCommand>, new()
	{
		bool ITableCommand.CanExecute(TableCommandTarget target, IPresenter targetPresenter)
		{
			return InnerCanExecute(target, targetPresenter);
		}
		
		string ITableCommand.GetDisplayName(TableCommandTarget target, IPresenter targetPresenter)
		{
			return GetDisplayName(target, targetPresenter);
		}
		
		protected virtual SingleRecordSupport SingleRecordSupport => SingleRecordSupport.Any;

		protected sealed override bool InnerAppliesTo(TableCommandTarget target)
		{
			// Applicability always needs the presenter-aware overload below; this one throws.
			throw new InvalidOperationException();
		}

		protected sealed override bool InnerAppliesTo(TableCommandTarget target, IPresenter targetPresenter)
		{
			var table = target.Table;
			// Any needs only a resolved table. The other two cases also check whether it is an
			// AbstractSingleRecordTable.
			switch (SingleRecordSupport)
			{
				case SingleRecordSupport.Any:
					return table != null; // We still need to check if there is a selected table
				case SingleRecordSupport.OnlySingleRecords:
					return table != null && table is AbstractSingleRecordTable;
				case SingleRecordSupport.NotSingleRecords:
					return table != null && !(table is AbstractSingleRecordTable);
			}
			// Values not handled by the switch get the same rule as NotSingleRecords.
			return table != null && !(table is AbstractSingleRecordTable);
		}

		protected sealed override bool InnerCanExecute(TableCommandTarget target, IPresenter targetPresenter)
		{
			// Checks run in order: applicability, then null or recurrent table, then the subclass
			// check. A recurrent table is rejected before any subclass code touches it.
			if (!InnerAppliesTo(target, targetPresenter))
			{
				return false;
			}

			if (target.Table == null || Model.Exceptions.CorruptObjectException.IsRecurrentObject(target.Table))
			{
				return false;
			}

			try
			{
				return InnerCanExecute(target);
			}
			catch (Exception e)
			{
				// Any failure in the subclass check is rethrown as a CorruptTableWidgetException
				// carrying the table and the original exception.
				throw new Model.Exceptions.CorruptTableWidgetException(target.Table, e);
			}
		}

		Icon ITableCommand.GetIcon(TableCommandTarget target, IPresenter targetPresenter)
		{
			return GetIcon(target, targetPresenter);
		}

		string ITableCommand.DefaultDisplayName => base.DefaultDisplayName;

		protected sealed class WidgetTableCommandTarget : TableCommandTarget
		{
			private readonly AbstractWebWidget target;

			public WidgetTableCommandTarget(AbstractWebWidget target)
			{
				this.target = target;
			}

			/// <summary>
			/// Resolves the table from the single widget, so it is null when the widget is not
			/// inside any table.
			/// </summary>
			public override AbstractTable Table => GetCommonTableAncestor(target.ToEnumerable());

			public override IEnumerable<AbstractObject> SelectedObjects => ((AbstractObject)target).ToEnumerable();
		}

		private sealed class MultipleSelectionTableCommandTarget : TableCommandTarget
		{
			private readonly MultipleSelectionCommandTarget target;

			public MultipleSelectionTableCommandTarget(MultipleSelectionCommandTarget target)
			{
				this.target = target.AndCheckNotNull();
			}

			/// <summary>
			/// Casts every selected object to AbstractWebWidget; a selection holding other object
			/// types fails here.
			/// </summary>
			public override AbstractTable Table => GetCommonTableAncestor(target.Objects.Cast<AbstractWebWidget>());

			public override IEnumerable<AbstractObject> SelectedObjects => target.Objects;
		}

		private sealed class NoSelectionTableCommandTarget : TableCommandTarget
		{
			private readonly NoSelectionCommandTarget target;

			public NoSelectionTableCommandTarget(NoSelectionCommandTarget target)
			{
				this.target = target.AndCheckNotNull();
			}

			/// <summary>
			/// With nothing selected there is no table, so the base applicability check rejects it
			/// in all SingleRecordSupport modes.
			/// </summary>
			public override AbstractTable Table => null;

			public override IEnumerable<AbstractObject> SelectedObjects => Enumerable.Empty<AbstractObject>();
		}

		[Command(InteractionType.UIEditorContextMenu)]
		public sealed class FromWebWidgetAlwaysShow :
			InnerCommand<FromWebWidgetAlwaysShow, AbstractWebWidget>
		{
			protected override TableCommandTarget GetRealTarget(
				AbstractWebWidget target,
				IPresenter targetPresenter)
			{
				return new WidgetTableCommandTarget(target);
			}
		}

		[Command(InteractionType.ContextMenu, ParentDisplayName = "Table",
			ParentIcon ="ServiceStudio.Framework/Images/Table.ico")]
		public sealed class FromWebWidgetContextMenu :
			InnerCommand<FromWebWidgetContextMenu, AbstractWebWidget>
		{
			protected override TableCommandTarget GetRealTarget(
				AbstractWebWidget target,
				IPresenter targetPresenter)
			{
				return new WidgetTableCommandTarget(target);
			}

			protected override bool InnerAppliesTo(AbstractWebWidget target, IPresenter targetPresenter)
			{
				// Context-menu variant: excludes comment widgets and requires the widget to be a
				// table or lie inside one.
				return !(target is ICommentWidget) && target.IsOrIsInside<AbstractTable>() && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.ContextMenu, ParentDisplayName = "Table",
			ParentIcon ="ServiceStudio.Framework/Images/Table.ico")]
		public sealed class FromTextWidgetInEditModeContextMenu :
			InnerCommand<FromTextWidgetInEditModeContextMenu, IWidgetWithEditableTextInEditModeCommandTarget>
		{
			protected override TableCommandTarget GetRealTarget(
				IWidgetWithEditableTextInEditModeCommandTarget target,
				IPresenter targetPresenter)
			{
				return new WidgetTableCommandTarget((AbstractWebWidget)target.WidgetWithEditableText);
			}

			protected override bool InnerAppliesTo(
				IWidgetWithEditableTextInEditModeCommandTarget target,
				IPresenter targetPresenter)
			{
				// Besides being inside a table, the edited widget must be a text widget.
				return target.WidgetWithEditableText is ITextWidget && target.WidgetWithEditableText.AsAbstractObject.IsOrIsInside<AbstractTable>() && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.UIEditorContextMenu)]
		public sealed class FromCaretPositionAlwaysShow : InnerCommand<FromCaretPositionAlwaysShow,WidgetCaretPosition>
		{
			protected override TableCommandTarget GetRealTarget(
				WidgetCaretPosition target,
				IPresenter targetPresenter)
			{
				// A caret sits inside a text widget, so the table is looked up from that widget's
				// parent; a parent that is not an AbstractWebWidget yields a null widget.
				return new WidgetTableCommandTarget(target.Widget.GetParent() as AbstractWebWidget);
			}

			protected override bool InnerAppliesTo(WidgetCaretPosition target, IPresenter targetPresenter)
			{
				return target.Widget is AbstractWebWidget && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.ContextMenu, ParentDisplayName = "Table",
			ParentIcon = "ServiceStudio.Framework/Images/Table.ico")]
		public sealed class FromCaretPositionContextMenu : InnerCommand<FromCaretPositionContextMenu,WidgetCaretPosition>
		{
			protected override TableCommandTarget GetRealTarget(
				WidgetCaretPosition target,
				IPresenter targetPresenter)
			{
				return new WidgetTableCommandTarget((AbstractWebWidget)target.Widget.GetParent());
			}
			
			protected override bool InnerAppliesTo( WidgetCaretPosition target,
				IPresenter targetPresenter)
			{
				// Context menu shows only when the caret's parent widget is a table or inside one.
				return target.Widget.GetParent().IsOrIsInside<AbstractTable>() && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.UIEditorContextMenu)]
		public sealed class FromTextWidgetInEditModeAlwaysShow :
			InnerCommand<FromTextWidgetInEditModeAlwaysShow, IWidgetWithEditableTextInEditModeCommandTarget>
		{
			protected override TableCommandTarget GetRealTarget(
				IWidgetWithEditableTextInEditModeCommandTarget target,
				IPresenter targetPresenter)
			{
				return new WidgetTableCommandTarget((AbstractWebWidget)target.WidgetWithEditableText);
			}

			protected override bool InnerAppliesTo(
				IWidgetWithEditableTextInEditModeCommandTarget target,
				IPresenter targetPresenter)
			{
				// Always-show variant checks only the widget type, not table membership.
				return target.WidgetWithEditableText is AbstractWebWidget && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.UIEditorContextMenu)]
		public sealed class FromMultipleSelectionAlwaysShow :
			InnerCommand<FromMultipleSelectionAlwaysShow, MultipleSelectionCommandTarget>
		{
			protected override TableCommandTarget GetRealTarget(
				MultipleSelectionCommandTarget target,
				IPresenter targetPresenter)
			{
				return new MultipleSelectionTableCommandTarget(target);
			}

			protected override bool InnerAppliesTo(
				MultipleSelectionCommandTarget target,
				IPresenter targetPresenter)
			{
				// Every selected object must be a web widget, matching the cast made when
				// resolving the table.
				return target.Objects.All(obj => obj is AbstractWebWidget) && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.ContextMenu, ParentDisplayName = "Table",
			ParentIcon = "ServiceStudio.Framework/Images/Table.ico")]
		public sealed class FromMultipleSelectionContextMenu :
			InnerCommand<FromMultipleSelectionContextMenu, MultipleSelectionCommandTarget>
		{
			protected override TableCommandTarget GetRealTarget(
				MultipleSelectionCommandTarget target,
				IPresenter targetPresenter)
			{
				return new MultipleSelectionTableCommandTarget(target);
			}

			protected override bool InnerAppliesTo(
				MultipleSelectionCommandTarget target,
				IPresenter targetPresenter)
			{
				// Context menu requires every selected object to be a table or inside one.
				return target.Objects.All(obj => obj.IsOrIsInside<AbstractTable>()) && base.InnerAppliesTo(target, targetPresenter);
			}
		}

		[Command(InteractionType.UIEditorContextMenu)]
		public sealed class NoSelectionAlwaysShow : InnerCommand<NoSelectionAlwaysShow, NoSelectionCommandTarget>
		{
			protected override TableCommandTarget GetRealTarget(
				NoSelectionCommandTarget target,
				IPresenter targetPresenter)
			{
				return new NoSelectionTableCommandTarget(target);
			}

			protected override bool InnerAppliesTo(NoSelectionCommandTarget target, IPresenter targetPresenter)
			{
				// Applies only while editing an object that owns web widgets; it may also run in
				// read-only presenters.
				return target.ObjectInEdition is IWebWidgetOwner && base.InnerAppliesTo(target, targetPresenter);
			}

			public override bool MayApplyToReadOnlyPresenters => true;
		}
	}

	public static class TableCommandConstants
	{
		public static class Labels
		{
			public const string SplitCellPromptCaption = "Split Cell";

			public static readonly string[] SplitCellPromptLabels =
			{
				"Number of _columns",
				"Number of _rows"
			};
		}

		/// <summary>
		/// Upper limits for the split-cell prompt, matched by index to SplitCellPromptLabels: at
		/// most 10 columns and 10 rows.
		/// </summary>
		public static readonly int[] SplitCellMaxValues = { 10, 10 };
	}

	public abstract class TableCommandTarget
	{
		public abstract AbstractTable Table { get; }

		public abstract IEnumerable<AbstractObject> SelectedObjects { get; }

		/// <summary>
		/// Expands each selected web widget into cells and removes duplicates, so a row and one of
		/// its cells yield that cell once.
		/// </summary>
		public IEnumerable<AbstractCell> SelectedCells => SelectedObjects.OfType<AbstractWebWidget>()
			.SelectMany(w => ConvertToCellSelection(w))
			.Distinct();

		/// <summary>
		/// Returns the table shared by the whole selection, or null if any widget is outside every
		/// table or if tables are unrelated. The first table found is kept, and later tables must
		/// equal it or contain it. Example: A in inner table T2 nested in T1, then B in T1. T2 is
		/// kept, T1 contains it, so T2 is returned. An empty selection also returns null.
		/// </summary>
		protected AbstractTable GetCommonTableAncestor(IEnumerable<AbstractWebWidget> selection)
		{
			AbstractTable table = null;
			foreach (var widget in selection)
			{
				var parentTable = widget.FindParentOrSelf<AbstractTable>();
				if (parentTable == null)
				{
					return null;
				}
				if (table == null)
				{
					table = parentTable;
				}
				else if ((table != parentTable) && !table.IsChildOf(parentTable))
				{
					return null;
				}
			}
			return table;
		}

		protected IEnumerable<AbstractCell> ConvertToCellSelection(AbstractWebWidget selectedWidget)
		{
			// Widgets outside the resolved table contribute no cells.
			if (selectedWidget == null || !IsInsideTable(selectedWidget))
			{
				return Enumerable.Empty<AbstractCell>();
			}

			if (selectedWidget is AbstractTable widgetTable)
			{
				// Selecting the table itself selects every cell of every row.
				return widgetTable.AllRows.SelectMany(r => r.AllCells);
			}

			if (selectedWidget is AbstractRow widgetRow)
			{
				return widgetRow.AllCells;
			}

			// Any other widget maps to the one cell of this table that contains it.
			var cell = GetContainingTableCell(selectedWidget);
			return cell.ToEnumerable();
		}

		public bool IsInsideTable(AbstractWebWidget widget)
		{
			// True when the widget is the resolved table or one of its descendants; null is never
			// inside.
			return widget != null && (widget == Table || widget.IsChildOf(Table));
		}

		public AbstractCell GetContainingTableCell(AbstractWebWidget widget)
		{
			// Climbs out of nested tables until reaching the resolved table or leaving it. The
			// cell is then taken from the outermost nested table still inside it. Example: text in
			// a cell of T2, which sits in cell D of Table T1. The loop moves to T2, stops at T1,
			// and returns D.
			var parentTable = widget.FindParent<AbstractTable>();
			while (parentTable != Table && IsInsideTable(parentTable))
			{
				widget = parentTable;
				parentTable = widget.FindParent<AbstractTable>();
			}
			var cell = widget.FindParentOrSelf<AbstractCell>();
			// The found cell is accepted only if its row belongs directly to the resolved table;
			// otherwise null.
			return (cell != null && cell.GetParentRow().GetParentTable() == Table) ? cell : null;
		}
	}
}
