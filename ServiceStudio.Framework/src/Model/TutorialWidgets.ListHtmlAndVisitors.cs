/*
 * Gives the List its HTML and visitor behaviour: it renders as a div with no CSS classes and adds
 * no CSS properties. Visitor calls are dispatched to overloads that take a List. Changes to Items
 * are also reported to the widget-wide collection handler.
 */
namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets // List_HTML
    {
        public sealed partial class List : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget
        {
            /// <summary>
            /// HTML element name used when rendering a List.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return "div"; }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public string[] CssClasses
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return BridaNia.RuntimeCommon.EmptyArray<string>.Instance; }
            }
            /// <summary>
            /// Intentionally empty: a List contributes no CSS properties of its own or inherited
            /// ones.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
            }
            public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
            }
            /// <summary>
            /// Runs the base handling first, then passes only Items changes on to
            /// OnWidgetCollectionUpdated with the same reason.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, global::ServiceStudio.Model.UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if ((collection == ItemsCollectionMetadata))
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }
        } // List
    }
}
