/*
 * Turns any object into a three-part telemetry label of display name, kind name and ToString text.
 * Type tests run in a fixed order, so an object matching several checks takes the first branch.
 * Unmatched objects fall back to their runtime type name with an empty display name.
 */
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;

namespace ServiceStudio.Telemetry {
    public static class SSTelemetryHelpers {
        public static Tuple<string, string, string> PrettyNamesOfObject(object target) {
            // A null target yields ("", "null", ""), so ToString is never called on null.
            if (target == null) {
                return Tuple.Create("", "null", "");
            }
            else {
                if (target is IDraggableKind draggable) {
                    return Tuple.Create(draggable.DisplayName, target.GetType().Name, target.ToString());
                }
                else {
                    if (target is IWidget widget) {
                        return Tuple.Create(GetWidgetDisplayName(widget), widget.AsAbstractWidget().KindDisplayName(), target.ToString());
                    }
                    else {
                        if (target is AbstractObject aobject) {
                            // A null DisplayName is replaced with "" so this branch never puts
                            // null first.
                            return Tuple.Create(aobject.DisplayName == null ? "" : aobject.DisplayName, aobject.KindDisplayName(), target.ToString());
                        }
                        else {
                            if (target is MultipleSelectionDrag) {
                                return Tuple.Create("MultipleSelection", target.GetType().Name, target.ToString());
                            }
                        }
                    }
                }
            }

            return Tuple.Create("", target.GetType().Name, target.ToString());
        }

        private static string GetWidgetDisplayName(IWidget widget) {
            if (widget == null) {
                return "";
            }
            else {
                if (widget is IPlaceholderWidget placeHolder) {
                    // Recursion climbs through nested placeholders. A parent that is not an
                    // IWidget gives "", so the label then starts with ":placeholder:".
                    var parentName = GetWidgetDisplayName(widget.GetParent() as IWidget);
                    return $"{parentName}:placeholder:{placeHolder.PlaceholderDescriptor.DisplayName}";
                }
                else {
                    return widget.AsAbstractObject().KindDisplayName();
                }
            }
        }
    }
}
