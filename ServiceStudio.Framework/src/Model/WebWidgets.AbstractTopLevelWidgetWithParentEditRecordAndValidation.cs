/*
 * Declares an abstract widget base that extends the parent-edit-record widget with the submit and
 * validation interfaces, but adds no fields, metadata or properties of its own. Construction
 * passes the key to the inherited constructor, which calls InitializeProperties. The override here
 * only defers to the base, so Visible and Enabled are still read from the widget's key exactly as
 * in the parent class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using C5;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using static ServiceStudio.Model.WebWidgetEvents;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Runtime.CompilerServices;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractTopLevelWidgetWithParentEditRecordAndValidation: AbstractTopLevelWidgetWithParentEditRecord, IWidgetThatCanSubmit, IWidgetWithParentEditRecordAndValidation, IAbstractTopLevelWidgetWithParentEditRecordAndValidation
        {
            #region Metadata
            #region Structure Metadata
            #endregion
            #region Properties Metadata
            #endregion
            #region References Metadata
            #endregion
            #region Collections Metadata
            #endregion
            #region All AA_Metadata Metadata
            #endregion
            #endregion
            #region Fields
            #endregion
            #region Constructors
            /// <summary>
            /// Does not call InitializeProperties again; the base constructor already runs the
            /// virtual override.
            /// </summary>
            public AbstractTopLevelWidgetWithParentEditRecordAndValidation(IObjectKey key):
                base(key)
            {
            }
            #endregion
            #region Properties
            #endregion
            #region Methods
            /// <summary>
            /// Reached through the base constructor's call, so it runs once per construction. Its
            /// Xml and Context regions are empty, so it behaves the same as the inherited version.
            /// </summary>
            protected override void InitializeProperties()
            {
                // This call has to stay first so the parent classes load their properties before
                // anything a subclass might add below. Removing it would skip loading Visible and
                // Enabled from the key.
                base.InitializeProperties();
                #region Load from Xml
                #endregion
                #region Load from Context
                #endregion
            }
            #endregion
        }
    }
}
