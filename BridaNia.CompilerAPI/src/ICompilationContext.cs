/*
 * Tells a compilation whether it runs in test mode.
 */
namespace BridaNia.CompilerAPI
{
    public interface ICompilationContext
    {
        bool InTestMode { get; }
    }
}
