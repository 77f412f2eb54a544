/*
 * Gives server-side debugger variables the address the server uses for them. Each subclass builds
 * its own Path string, and TagName names the server store that holds the value. The class
 * implements IServerVariableContainer by forwarding to VariableContainer members, so server
 * communication code can read and fill values and children through that interface. Children made
 * by GetOrCreateChild are again ServerVariableContainers with the parent's Source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.ServerCommunications.API;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View.Debugger;

class ServerVariableContainer : VariableContainer, IServerVariableContainer
{
    public ServerVariableContainer(IBaseAggregatorPresenter aggregator, ESpace eSpace, VariableContainerSource kind, Icon icon, AbstractObject obj, string name, string serverSideName)
        : base(aggregator, eSpace, kind, icon, obj, name, serverSideName)
    {
    }

    private ServerVariableContainer(VariableContainer parent, VariableContainerSource kind, string name, string serverSideName)
        : base(parent, kind, name, serverSideName)
    {
    }

    public override VariableContainer AsWatchVariable()
    {
        // Inside this class the name Watch resolves to the nested ServerVariableContainer.Watch,
        // so a watch of a server variable is still a server container.
        return new Watch(this);
    }

    string IServerVariableContainer.TagName
    {
        get
        {
            // Arguments and locals share the "local" tag; any other source, such as
            // ClientVariable, has no server store and throws.
            switch (Source)
            {
                case VariableContainerSource.Argument:
                case VariableContainerSource.Local:
                    return "local";
                case VariableContainerSource.Timer:
                    return "timer";
                case VariableContainerSource.SessionVariable:
                    return "session";
                case VariableContainerSource.SiteProperty:
                    return "site";
                default:
                    throw new InvalidOperationException($"Missing case in switch for {Source.GetType().Name}.{Source}");
            }
        }
    }

    protected override VariableContainer CreateChild(string name)
    {
        // A null server-side name makes the child's Path derive from this container's Path plus
        // the child name.
        return new ServerVariableContainer(this, Source, name, null);
    }

    /// <summary>
    /// The cast holds for children made by CreateChild here; a child of another type added through
    /// AddChild would make enumeration throw InvalidCastException.
    /// </summary>
    IEnumerable<IServerVariableContainer> IServerVariableContainer.VariableChildren => children.Cast<IServerVariableContainer>();

    IServerVariableContainer IServerVariableContainer.GetOrCreateChild(string name)
    {
        return GetOrCreateChild(name) as IServerVariableContainer;
    }

    void IServerVariableContainer.SetValue(string value, bool wasTrimmed)
    {
        SetValue(value, wasTrimmed);
    }

    // We need to proxy these on the IServerVariableContainer interface since it cannot refer to objects in ServiceStudio.View.
    Func<string, bool> IServerVariableContainer.IsUnavailable
    {
        get => IsUnavailable;
        set => IsUnavailable = value;
    }

    VariableType IServerVariableContainer.Type
    {
        get => Type;
        set => Type = value;
    }

    internal class FunctionReturn : ServerVariableContainer
    {
        public FunctionReturn(IBaseAggregatorPresenter aggregator, ESpace eSpace, string functionLeft)
            : base(aggregator, eSpace, VariableContainerSource.Local, GenericOutputParameter.Kind.Instance.Icon, null, $"Return value of {functionLeft}", null)
        {
        }

        /// <summary>
        /// The server reads the return value at this fixed path, and CanBeWatched false makes
        /// Watch's MustBeTrue check reject it.
        /// </summary>
        public override string Path => "$return";

        public override bool CanBeWatched => false;
    }

    internal class SessionVariable : ServerVariableContainer
    {
        private string eSpaceName;

        public SessionVariable(IBaseAggregatorPresenter aggregator, ESpace eSpace, Icon icon, AbstractObject obj,
            string name)
            : base(aggregator, eSpace, VariableContainerSource.SessionVariable, icon, obj, name, null)
        {
            eSpaceName = eSpace.Name;
        }

        public override string Path
        {
            get
            {
                // Skips "Session" plus one separator character, so the Name "Session.Counter"
                // gives "Counter"; a Name shorter than eight characters makes Substring throw.
                string extra = Name.Substring("Session".Length + 1);

                // Special cases where the backend and the user have different custom props.
                if (extra == "UserId")
                    extra = "UserID";
                else if (extra == "Username")
                    extra = "UserName";
                else if (extra == "MobilePhone")
                    extra = "MSISDN";

                // With an eSpace named Shop, "Session.UserId" becomes "Shop.UserID".
                return eSpaceName + "." + extra;
            }
        }
    }

    internal class SiteProperty : ServerVariableContainer
    {
        private string eSpaceName;

        public SiteProperty(IBaseAggregatorPresenter aggregator, ESpace eSpace, Icon icon, AbstractObject obj,
            string name)
            : base(aggregator, eSpace, VariableContainerSource.SiteProperty, icon, obj, name, null)
        {
            eSpaceName = eSpace.Name;
        }

        /// <summary>
        /// Skips "Site" and one separator with no renames: "Site.MaxItems" in eSpace Shop gives
        /// "Shop.MaxItems".
        /// </summary>
        public override string Path => eSpaceName + "." + Name.Substring("Site".Length + 1);
    }

    internal class Timer : ServerVariableContainer
    {
        public Timer(IBaseAggregatorPresenter aggregator, ESpace eSpace, Icon icon, AbstractObject obj, string name)
            : base(aggregator, eSpace, VariableContainerSource.Timer, icon, obj, name, null)
        {
        }

        public override string Path => "Timers." + Name;
    }

    class Watch : ServerVariableContainer
    {
        /// <summary>
        /// The watch is a new root: the source's FullName becomes its name and the source's Path
        /// its server-side name, so it still reads the same server value. TryGetIcon(null) returns
        /// only an icon already known and does no scope lookup.
        /// </summary>
        public Watch(ServerVariableContainer v)
            : base(v.Aggregator, v.ESpace, v.Source, v.TryGetIcon(null), v.Object, v.FullName, v.Path)
        {
            DebugExtensions.MustBeTrue(v.CanBeWatched);

            // A watch of a variable with children starts deferred, so its children are fetched
            // only when Children is first read.
            IsEvaluationDeferred = v.HasChildren;
            RootObject = v.RootObject;
        }
    }
}
