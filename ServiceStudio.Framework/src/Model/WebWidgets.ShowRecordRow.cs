/*
 * Adds the WidgetVisitor double-dispatch entry point to ShowRecordRow, so a widget visitor handles
 * the row through its IShowRecordRow overload.
 */
using System.Diagnostics;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public sealed partial class ShowRecordRow
        {

            /// <summary>
            /// Process this object with the supplied visitor, using double dispatch.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The as-cast makes overload resolution pick the visitor's IShowRecordRow
                // overload. The class implements that interface, so the cast does not produce
                // null.
                visitor.Visit(this as IShowRecordRow);
            }

        }

    }
}
