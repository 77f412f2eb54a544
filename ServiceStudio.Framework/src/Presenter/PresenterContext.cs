/*
 * Pairs a source and a target top-level presenter, and keeps a per-context registry of
 * configuration objects keyed by type. A subscription to ESpaceLoaded is forwarded to whichever of
 * the two presenters are aggregators, and only once when both slots hold the same object. Equality
 * and hashing use the two presenter references alone, so contexts over the same pair work as the
 * same key; the configuration registry plays no part in equality.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ServiceStudio.Presenter
{
    public class PresenterContext : IExecutionContext
    {
        /// <summary>
        /// Entries are keyed by the type argument T used at registration, not by the object's
        /// runtime type. A lookup must use the same T to find an entry.
        /// </summary>
        private readonly Dictionary<Type, IPresenterConfiguration> presenterConfigurations = new Dictionary<Type, IPresenterConfiguration>();

        public readonly IBaseTopLevelPresenter SourceTopLevelPresenter;
        public readonly IBaseTopLevelPresenter TargetTopLevelPresenter;

        public Boolean TryGetConfiguration<T>(out T presenterConfiguration) where T : class, IPresenterConfiguration
        {
            if (presenterConfigurations.TryGetValue(typeof(T), out IPresenterConfiguration config))
            {
                // The cast holds because a value stored under typeof(T) was registered as a T.
                presenterConfiguration = (T)config;
                return true;
            }
            else
            {
                presenterConfiguration = null;
                return false;
            }

        }

        public void RegisterConfiguration<T>(T presenterConfiguration) where T : IPresenterConfiguration
        {
            // Registering again with the same T replaces the earlier configuration.
            presenterConfigurations[typeof(T)] = presenterConfiguration;
        }

        public event Action<ESpace> ESpaceLoaded
        {
            add
            {
                if (SourceTopLevelPresenter is IBaseAggregatorPresenter sourcePresenter)
                {
                    sourcePresenter.ESpaceLoaded += value;
                }
                // The reference check stops the handler from being added twice when source and
                // target are the same presenter; otherwise it would run twice per load. The remove
                // accessor mirrors this logic.
                if (!Object.ReferenceEquals(TargetTopLevelPresenter, SourceTopLevelPresenter) && TargetTopLevelPresenter is IBaseAggregatorPresenter targetPresenter)
                {
                    targetPresenter.ESpaceLoaded += value;
                }
            }

            remove
            {
                if (SourceTopLevelPresenter is IBaseAggregatorPresenter sourcePresenter)
                {
                    sourcePresenter.ESpaceLoaded -= value;
                }
                if (!Object.ReferenceEquals(TargetTopLevelPresenter, SourceTopLevelPresenter) && TargetTopLevelPresenter is IBaseAggregatorPresenter targetPresenter)
                {
                    targetPresenter.ESpaceLoaded -= value;
                }
            }
        }

        [DebuggerNonUserCode]
        public PresenterContext(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator)
        {
            SourceTopLevelPresenter = sourceAggregator.AndCheckNotNull();
            TargetTopLevelPresenter = targetAggregator.AndCheckNotNull();
        }

        public override bool Equals(object obj)
        {
            var other = obj as PresenterContext;

            return other != null
                && Object.ReferenceEquals(SourceTopLevelPresenter, other.SourceTopLevelPresenter)
                && Object.ReferenceEquals(TargetTopLevelPresenter, other.TargetTopLevelPresenter);
        }

        public override int GetHashCode()
        {
            // When source and target are the same object, the XOR of the two equal hashes is 0.
            return SourceTopLevelPresenter.GetHashCode() ^ TargetTopLevelPresenter.GetHashCode();
        }

        public override string ToString()
        {
            return SourceTopLevelPresenter?.ToString() + "|" + TargetTopLevelPresenter?.ToString();
        }
    }
}
