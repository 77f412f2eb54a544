namespace ServiceStudio.Presenter.MergeUndoWarning;

using System;
using System.Diagnostics;

/// <summary>
/// Provider for the warning shown when the user is about to undo a resolved merge.
/// Resolves the runtime implementation via the factory given to <see cref="SetInstance"/>.
/// </summary>
public abstract class AbstractMergeUndoWarningProvider
{
    [DebuggerNonUserCode]
    public static AbstractMergeUndoWarningProvider Instance
    {
        [DebuggerNonUserCode]
        get
        {
            // The factory runs lazily, once, under a lock on the type. A later SetInstance call
            // replaces the instance on the next read.
            lock (typeof(AbstractMergeUndoWarningProvider))
            {
                if (newInstanceConstructor != null)
                {
                    instance = newInstanceConstructor();
                    newInstanceConstructor = null;
                }

                // Returns null if SetInstance was never called.
                return instance!;
            }
        }
    }

    public static void SetInstance(Func<AbstractMergeUndoWarningProvider> newConstructor)
    {
        lock (typeof(AbstractMergeUndoWarningProvider))
        {
            newInstanceConstructor = newConstructor;
        }
    }

    public abstract bool PromptUserToConfirmMergeUndo(IAggregatorPresenter aggregator);

    private static AbstractMergeUndoWarningProvider? instance;
    private static Func<AbstractMergeUndoWarningProvider>? newInstanceConstructor;
}
