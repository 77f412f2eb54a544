/*
 * Adds a merge entry reporting that the display mode of widgets changed, and applies it by copying
 * design modes. The constructor sets each side's value to a message naming the kind of the matched
 * object when that side has differences, and to an empty string otherwise. Merge runs the base
 * merge, then gives each widget of the local content node that is matched in both the DesignMode
 * of the object it is matched with.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Merge {
    public sealed class WidgetsDesignModePropertyPair : MergeExtraPropertyPair {
        internal const string WidgetsDesignModeChangedPropName = "Widgets Display mode";
        internal const string WidgetsDesignModeChangedValue = "The display mode of widgets in the {0} has changed";

        public WidgetsDesignModePropertyPair(Match match, DifferenceType difference) : base(match, WidgetsDesignModeChangedPropName,
                                                                                            DifferenceTypeHelper.HasLocalDifferences(difference) ? PropValue(match.AnyObject) : string.Empty,
                                                                                            DifferenceTypeHelper.HasForeignDifferences(difference) ? PropValue(match.AnyObject) : string.Empty,
                                                                                            difference, false) {
        }

        public override bool HasSpecificMerge => true;

        public override void Merge() {
            base.Merge();

            // Nothing is copied when the local object is not a content node.
            if (Match.LocalObject is AbstractContentNode contentNode) {
                var matchedWidgets = GetWidgets(contentNode);
                foreach (var widget in matchedWidgets) {
                    var matchedWidget = (IWidgetWithDesignMode) widget.AsAbstractObject.MatchedWith;
                    widget.DesignMode = matchedWidget.DesignMode;
                }
            }
        }

        public override bool IsActualObjectProperty => true;

        /// <summary>
        /// The message takes the display name of obj's kind, passed with the template to
        /// StringUtils.F.
        /// </summary>
        private static string PropValue(AbstractObject obj) {
            return StringUtils.F(WidgetsDesignModeChangedValue, obj.AbstractObjectKind.GetDisplayName(obj));
        }

        /// <summary>
        /// Returns only widgets with a design mode whose forced match or match is InBothESpaces, so
        /// unmatched widgets are left alone.
        /// </summary>
        private static IEnumerable<IWidgetWithDesignMode> GetWidgets(AbstractContentNode contentNode) {
            return contentNode.AllWidgets.OfType<IWidgetWithDesignMode>().Where(n => n.AsAbstractObject.ForcedMatchOrMatch.MatchType == MatchType.InBothESpaces);
        }
    }
}
