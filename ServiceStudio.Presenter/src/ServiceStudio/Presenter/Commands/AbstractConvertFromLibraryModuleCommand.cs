/*
 * Base class for commands that convert a library module into another module kind. It applies only
 * when the base checks pass and the active eSpace is a library. Before conversion it sets the
 * eSpace's static-entities query restriction status to false.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands;

public abstract class AbstractConvertFromLibraryModuleCommand<ConcreteConvertModule> : AbstractConvertModuleCommand<ConcreteConvertModule>
    where ConcreteConvertModule : AbstractConvertModuleCommand<ConcreteConvertModule>, new()
{
    protected AbstractConvertFromLibraryModuleCommand(SegmentationKind targetModuleKind) : base(targetModuleKind, false) { }

    protected override bool InnerAppliesTo(IAggregatorPresenter target)
    {
        return base.InnerAppliesTo(target) && target.ActiveESpace.IsLibraryEspace;
    }

    internal override void PrepareForConversion(ESpace eSpace)
    {
        SetStaticEntitiesQueryRestrictionStatus(eSpace, false);
    }
}
