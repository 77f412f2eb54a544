/*
 * Supplies the license text to the EULA view and tracks whether the user has read it. The
 * constructor puts the license from an embedded resource into the view, subscribes to the view's
 * read-state change and then loads the view. Each change updates IsEulaRead and raises
 * IsEulaReadChanged.
 */
using System;
using System.IO;
using System.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using System.Reflection;
using System.Text;

namespace ServiceStudio.Presenter.Eula {
    public class EulaPresenter : IEulaPresenter {
        private Action? isEulaReadChanged;
        private bool isEulaRead;

        public EulaPresenter(IEulaView view) : base() {
            view.License = GetLicense();
            view.IsLicenseReadChanged += new EulaViewIsLicenseReadChangedEventHandler(IsLicenseReadChangedHandler);
            view.Load();
        }

        /// <summary>
        /// Lock-free subscription: the delegate is combined from the value last seen and swapped in
        /// with CompareExchange, retrying whenever another thread replaced the field in between.
        /// </summary>
        public event Action? IsEulaReadChanged {
            add {
                Action? current = this.isEulaReadChanged;
                Action? previous;
                do {
                    previous = current;
                    Action? combined = (Action?)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.isEulaReadChanged, combined, previous);
                } while (!ReferenceEquals(current, previous));
            }
            remove {
                Action? current = this.isEulaReadChanged;
                Action? previous;
                do {
                    previous = current;
                    Action? remaining = (Action?)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.isEulaReadChanged, remaining, previous);
                } while (!ReferenceEquals(current, previous));
            }
        }

        public bool IsEulaRead {
            get { return isEulaRead; }
            private set { isEulaRead = value; }
        }

        private static string GetLicense() {
            // The resource is read as ASCII. A missing resource gives a null stream, which makes
            // the StreamReader constructor throw.
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ServiceStudio.Presenter.Eula.ServiceStudio_EULA.rtf")!, Encoding.ASCII)) {
                return reader.ReadToEnd();
            }
        }
        /// <summary>
        /// The flag is stored before the event fires, so handlers that query IsEulaRead see the new
        /// value.
        /// </summary>
        private void IsLicenseReadChangedHandler(bool isLicenseRead) {
            IsEulaRead = isLicenseRead;
            this.isEulaReadChanged?.Invoke();
        }
    }
}
