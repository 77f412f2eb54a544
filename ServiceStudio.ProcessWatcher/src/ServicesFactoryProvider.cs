/*
 * Holds a process-wide factory built lazily. SetInstance stores a constructor, and the next
 * Instance read runs it once, caches the result and clears the constructor. Instance is null until
 * SetInstance is called, and a later SetInstance replaces the factory on the next read.
 */
using System;

namespace ServiceStudio.ProcessWatcher {
    public class ServicesFactoryProvider {
        private static readonly object Locker = new object();
        private static IServicesFactory instance;
        private static Func<IServicesFactory> constructor;

        public static IServicesFactory Instance {
            get {
                lock (Locker) {
                    if (constructor != null) {
                        instance = constructor();
                        constructor = null;
                    }
                    return instance;
                }
            }
        }

        public static void SetInstance(Func<IServicesFactory> ctor) {
            lock (Locker) {
                constructor = ctor;
            }
        }
    }
}
