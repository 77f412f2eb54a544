/*
 * Grid layout helper for fixed grids, where widget widths are counted in "col" units. Column and
 * gutter widths come from the first theme with a grid used by the widget's owner. It is built
 * around either a content node or a widget, and the owner-based measures need the widget form. On
 * a manual resize it caps widths at the parent's column count and refuses widths narrower than an
 * existing child before falling back to the base rules.
 */
using System;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
	public class GridLayoutHelperFixed : AbstractGridLayoutHelper {

		public GridLayoutHelperFixed(IWebWidgetOwner contentNode) {
			this.contentNode = contentNode;
		}

		public GridLayoutHelperFixed(IAbstractWebWidget widget) {
			this.widget = widget;
		}

		/// <summary>
		/// Converts the pixel size to columns and formats it with the "col" unit; nested widgets
		/// use the same size.
		/// </summary>
		public override string GetIntelliWarpDefaultSize(double sizeInPx) {
			return FormatSize(ConvertPxToCols(sizeInPx, 0d), "col");
		}

		public override string GetIntelliWarpDefaultNestedSize(double sizeInPx) {
			return GetIntelliWarpDefaultSize(sizeInPx);
		}

		public override string GetSmallInputSize() {
			return FormatSize(2, "col");
		}

		/// <summary>
		/// Negative theme gutters are clamped to 0; gridWidth is not used.
		/// </summary>
		public override double GetOwnerGutterWidth(double gridWidth) {
			IWidgetOwner owner = widget.Owner;
			owner.MustBeSet();
			ITheme theme = owner.GetThemeBeingUsed().AndCheckNotNull();
			return Math.Max(0, theme.GetFirstThemeWithGrid().GutterWidth);
		}

		/// <summary>
		/// Column widths below 1 are raised to 1; gridWidth is not used.
		/// </summary>
		public override double GetOwnerColumnWidth(double gridWidth) {
			IWidgetOwner owner = widget.Owner;
			owner.MustBeSet();
			ITheme theme = owner.GetThemeBeingUsed().AndCheckNotNull();
			return Math.Max(1, theme.GetFirstThemeWithGrid().ColumnWidth);
		}

		/// <summary>
		/// Example: in a parent 12 columns wide, resizing to 12 or more gives "(fill parent)".
		/// Resizing a top-level widget to 4 while one of its children is 6 columns wide returns
		/// null, so the width is kept. A parent width of -1 skips the first check.
		/// </summary>
		protected override string InnerFixWidgetWidthAfterManuallyResize(int widgetWidth) {
			// Make sure the new width does not invalidate the grid (can't have child widgets with bigger widths than the parents)
			int parentWidth = GetParentWidthIfInCols();
			if (parentWidth != -1 && widgetWidth >= parentWidth) {
				return "(fill parent)";
			}

			WebWidgets.AbstractTopLevelWidget directParent = widget as WebWidgets.AbstractTopLevelWidget;
			if (directParent != null && HasChildWithGreaterWidth(directParent, widgetWidth)) {
				return null; // Don't change
			}

			return base.InnerFixWidgetWidthAfterManuallyResize(widgetWidth);
		}

		/// <summary>
		/// Counts only direct children whose supported grid dimensions include width and whose
		/// width is given in "col".
		/// </summary>
		private bool HasChildWithGreaterWidth(WebWidgets.AbstractTopLevelWidget parent, int parentWidth) {
			return parent.GetDirectChildrenOfType<AbstractWidget>().OfType<IGridChildWidget>()
					.Any(w => Dimension.Width.IsSetIn(w.SupportedGridDimensions)
							&& IsMeasureInSpecifiedUnit(w.Width, "col")
							&& GetMeasureValue(w.Width, "col") > parentWidth);
		}

		public override bool DisplayGridInParent {
			get {
				return false;
			}
		}

		/// <summary>
		/// The maximum width is the parent's width in columns as returned by
		/// GetParentWidthIfInCols.
		/// </summary>
		protected override int GetWidgetMaxWidth() {
			return GetParentWidthIfInCols();
		}

		public override bool IsFixed {
			get {
				return true;
			}
		}
	}
}
