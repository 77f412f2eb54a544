/*
 * Wraps a widget owner as the single root folder of a widget tree, titled with the owner's display
 * name. The owner acts as the folder's drop target and wrapped command target, so drops and
 * commands on the folder reach the owner. Children are not stored: each GetChildViews call runs
 * the resolver again, and WidgetTreePresenter.GetChildren uses it to list the root folder's
 * contents.
 */
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

using static ServiceStudio.Model.HtmlModel.IHtmlContextProvider;

sealed class WidgetOwnerFolder : TreeFolder<WidgetViewInfo>, IImportTarget, ICommandTargetWrapper, ICommandTarget
{
    private readonly IWidgetOwner _widgetOwner;
    private readonly Func<IEnumerable<WidgetViewInfo>> _resolver;

    public WidgetOwnerFolder(IWidgetOwner widgetOwner, Func<IEnumerable<WidgetViewInfo>> resolver) : base(widgetOwner.AsAbstractObject.DisplayName, null)
    {
        _widgetOwner = widgetOwner;
        _resolver = resolver;
    }

    public IWidgetOwner WidgetOwner => _widgetOwner;

    AbstractObject  IImportTarget.Object         => _widgetOwner.AsAbstractObject;

    /// <summary>
    /// The folder offers no collections as an import target.
    /// </summary>
    IEnumerable<CollectionMetadata> IImportTarget.Collections => Enumerable.Empty<CollectionMetadata>();

    public override IDropTarget AsDropTarget => _widgetOwner;

    public ICommandTarget  WrappedCommandTarget => _widgetOwner;

    /// <summary>
    /// Invokes the resolver on every call, so the result reflects the owner's widgets at the moment
    /// of asking.
    /// </summary>
    public IEnumerable<WidgetViewInfo> GetChildViews() => _resolver();
}
