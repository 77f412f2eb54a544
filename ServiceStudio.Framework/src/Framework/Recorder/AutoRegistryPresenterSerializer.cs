/*
 * Keeps a static set of presenter serializers, filled as each concrete serializer is constructed,
 * and picks the one that claims a given presenter. The generic base registers itself in its
 * constructor. Its explicit interface methods narrow IPresenter to the concrete presenter type
 * before handing off to the protected Encode, Decode and AppliesTo that a subclass overrides. A
 * serializer claims a presenter only when the type matches and its AppliesTo override agrees.
 */
using ServiceStudio.Presenter;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Framework.Recorder
{
    public static class AutoRegistryPresenterSerializer
    {
        private readonly static HashSet<IPresenterSerializer> presenterSerializers = new HashSet<IPresenterSerializer>();

        internal static void Register(IPresenterSerializer serializer)
        {
            presenterSerializers.Add(serializer);
        }

        public static IPresenterSerializer TryGetSerializerFor(IPresenter presenter)
        {
            // SingleOrDefault yields null when no serializer applies and throws when more than one
            // does, so the AppliesTo checks of the registered serializers must not overlap.
            return presenterSerializers.SingleOrDefault(serializer => serializer.AppliesTo(presenter));
        }
    }

    public abstract partial class AutoRegistryPresenterSerializer<ConcreteType, IPresenterConcreteType> : AutoRegistryType<ConcreteType>, IPresenterSerializer
        where ConcreteType : AutoRegistryPresenterSerializer<ConcreteType, IPresenterConcreteType>, new()
        where IPresenterConcreteType : IPresenter
    {
        public AutoRegistryPresenterSerializer()
        {
            AutoRegistryPresenterSerializer.Register(this);
        }

        #region IPresenterSerializer implementation

        bool IPresenterSerializer.AppliesTo(IPresenter presenter)
        { return presenter is IPresenterConcreteType && AppliesTo(presenter); }

        protected virtual bool AppliesTo(IPresenter presenter)
        { return true; }

        string IPresenterSerializer.Encode(IPresenter presenter)
        { return Encode((IPresenterConcreteType)presenter); }

        protected abstract string Encode(IPresenterConcreteType presenter);

        IPresenter IPresenterSerializer.Decode(IBaseAggregatorPresenter aggregator, global::ServiceStudio.Model.ESpace activeESpace, string recorded)
        { return (IPresenter)Decode(aggregator, activeESpace, recorded); }

        protected abstract IPresenterConcreteType Decode(IBaseAggregatorPresenter aggregator, global::ServiceStudio.Model.ESpace activeESpace, string recorded);

        #endregion
    }
}
