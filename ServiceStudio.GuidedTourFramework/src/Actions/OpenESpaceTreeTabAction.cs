/*
 * Switches the eSpace tree to the Interface, Data or Logic tab. The ActionParameters setter turns
 * an ESpaceTreeTab into a tab name string, and InnerExecute hands that string to the aggregator.
 */
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.GuidedTourFramework.Actions;

public sealed class OpenESpaceTreeTabAction : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
    public enum ESpaceTreeTab
    {
        InterfaceTab = 0,
        DataTab = 1,
        LogicTab = 2,
    }

    private object? parameters;
    public override object? ActionParameters
    {
        get => parameters;
        // Anything that is not an ESpaceTreeTab, including null and undefined values such as
        // (ESpaceTreeTab)5, becomes "Interface". The getter returns the string, not the enum.
        set => parameters = value is ESpaceTreeTab tab
            ? tab switch
            {
                ESpaceTreeTab.InterfaceTab => "Interface",
                ESpaceTreeTab.DataTab => "Data",
                ESpaceTreeTab.LogicTab => "Logic",
                _ => "Interface"
            }
            : "Interface";
    }

    public OpenESpaceTreeTabAction(ITopLevelPresenter topLevelPresenter)
        : base(topLevelPresenter, null) { }

    protected override bool InnerExecute()
    {
        // Returns false and selects nothing when the presenter is not an AbstractPresenter.
        if(TopLevelPresenter is AbstractPresenter presenter)
        {
            presenter.Aggregator.SelectESpaceTreePresenter(ActionParameters!.ToString()!);
            return true;
        }
        return false;
    }
}
