/*
 * Holds a replaceable singleton dialog provider built lazily from a registered factory; subclasses
 * show the version conflict dialog and return a VersionConflictAnswer.
 */
using BridaNia.Communication;
using System;
using System.Diagnostics;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.VersionConflict
{
    public abstract class AbstractVersionConflictDialogProvider
    {
        private static AbstractVersionConflictDialogProvider Self;
        private static Func<AbstractVersionConflictDialogProvider> ctor;
        [DebuggerNonUserCode]
        public static AbstractVersionConflictDialogProvider Instance { [DebuggerNonUserCode] get { lock(typeof(AbstractVersionConflictDialogProvider)) { if (ctor != null) { Self = ctor(); ctor = null; } return Self; } } }


        public static void SetInstance(Func<AbstractVersionConflictDialogProvider> ctor) { lock(typeof(AbstractVersionConflictDialogProvider)) { AbstractVersionConflictDialogProvider.ctor = ctor; } }

        public abstract VersionConflictAnswer DisplayVersionConflictDialog(IAggregatorPresenter aggregator, ESpace eSpace, IPublishVersionComparison cmp, bool hasDiffConflicts = true);
    }
}
