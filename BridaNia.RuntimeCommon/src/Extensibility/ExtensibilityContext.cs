/*
 * Keeps a per-thread stack of extension settings: constructing a context makes it the thread's
 * current one and remembers the previous one, and Dispose puts the previous one back. Extension
 * points reach Configurations and SymbolicLinksHandler through Current, which throws when the
 * thread has no context. Contexts should therefore live in using blocks and be disposed in reverse
 * order of creation, or an outer context is restored too early or a stale one is left current.
 */
using System;

namespace BridaNia.Extensibility
{
    public sealed class ExtensibilityContext : IDisposable
    {
        /// <summary>
        /// The context that was current on this thread when this one was built; Dispose restores
        /// it, and it is null for the outermost context.
        /// </summary>
        private readonly ExtensibilityContext old;

        /// <summary>
        /// Without arguments the context holds placeholders whose every member throws
        /// InvalidOperationException.
        /// </summary>
        public ExtensibilityContext()
            : this(new DummyConfigurations())
        {
        }

        public ExtensibilityContext(Configurations configurations)
            : this(configurations, new DummySymbolicLinksHandler())
        {
        }
    
        public ExtensibilityContext(Configurations configurations, SymbolicLinksHandler symbolicLinksHandler)
        {
            old = current;
            Configurations = configurations;
            SymbolicLinksHandler = symbolicLinksHandler;
            current = this;
        }

        public Configurations Configurations { get; private set; }
        public SymbolicLinksHandler SymbolicLinksHandler { get; private set; }

        /// <summary>
        /// Per thread: a context created on one thread is not seen on another, where Current
        /// throws.
        /// </summary>
        [ThreadStatic]
        private static ExtensibilityContext current;

        internal static ExtensibilityContext Current
        {
            get 
            {
                if (current == null)
                {
                    throw new Exceptions.IllegalExtensibilityContextException();
                }
                return current; 
            }
        }

        public void Dispose()
        {
            current = old;
        }
        
        private sealed class DummyConfigurations : Configurations
        {
            protected override string RealGet(ConfigurationParameter param)
            {
                throw new InvalidOperationException();
            }

            protected override void RealPut(ConfigurationParameter param, string value)
            {
                throw new InvalidOperationException();
            }
        }

        private sealed class DummySymbolicLinksHandler : SymbolicLinksHandler
        {
            public void CreateSymbolicLink(string existingFileName, string linkFileName)
            {
                throw new InvalidOperationException();
            }

            public bool IsSymbolicLink(string fileName)
            {
                throw new InvalidOperationException();
            }

            public string GetSymbolicLinkTarget(string fileName)
            {
                throw new InvalidOperationException();
            }


            public bool PathSupportsSymbolicLinks(string path)
            {
                throw new InvalidOperationException();
            }
        }
    }
}
