// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): members of another
// design moved here from AggregatorPresenter.ScopesAndContexts.cs; nothing built calls them. InteractionItemEnumerator is the
// remains of a decompiled iterator (only its non-generic GetEnumerator survives, none of the enumerator members).
using System.Diagnostics;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter
    {
        private partial class EnumerationScope : System.IDisposable
        {
            internal sealed partial class InteractionItemEnumerator : System.Collections.Generic.IEnumerable<InteractionItem>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<InteractionItem>, System.Collections.IEnumerator, System.IDisposable
            {
                [DebuggerHidden]
                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.Generic.IEnumerable<InteractionItem>)this).GetEnumerator();
                }
            }
        }

    }
}
