#region Auto-Generated

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// A RadioButton represents an exclusive choice from a list of options. 
        /// Set the Group property of all related RadioButtons with the same value (use an Expression to make it dynamic) so only one is selectable. 
        /// Use Label to set the text displayed to the user, and Checked and Value to going to display the radio button selected. 
        /// If True, Checked renders the RadioButton selected by default. 
        /// The RadioButton's Value property represents the value of the radio button, regardless of whether it is selected or not. 
        /// By configuring the Group and Value properties, you can query which RadioButton from the Group (if any) was selected by the user.
        /// </summary>
        public sealed partial class RadioButton : WebWidgets.AbstractTopLevelWidgetWithParentEditRecord
        {
            /// <summary>
            /// Uses reference inequality, so another instance with equal content still counts as a
            /// different widget. Only this exact object is excluded.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            bool IsOtherWidgetWithVariables(ServiceStudio.Model.Interfaces.IWidgetWithVariables w) { return w != this; }

            /// <summary>
            /// Delegates to MatchTree.ForeignToLocal with no extra handling. Null and unmatched
            /// inputs behave exactly as that call does.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            AbstractObject MapForeignToLocal(AbstractObject obj) { return MatchTree.ForeignToLocal(obj); }

            [System.Diagnostics.DebuggerNonUserCode]
            AbstractObject MapForeignObjectToLocal(AbstractObject obj) { return MatchTree.ForeignToLocal(obj); }

            [System.Diagnostics.DebuggerNonUserCode]
            bool IsDifferentWidgetWithVariables(ServiceStudio.Model.Interfaces.IWidgetWithVariables w) { return w != this; }

            /// <summary>
            /// True only when the refresh targets this exact instance by reference. A copy of the
            /// widget does not match.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            bool IsAjaxRefreshOfThisWidget(ServiceStudio.Model.Nodes.AjaxRefresh e) { return e.WidgetOrWebBlock == this; }
        }

    }
}

#endregion
