/*
 * Implements the module behind CommitMessage.view.js. MaxChars goes to the script as maxChars
 * through PropertiesValues. GetMessage and SetMessage call the script methods getMessage and
 * setMessage through ExecutionEngine. The script reports edits through
 * Properties.OnMessageChanged, which raises this module's event.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ICommitMessageViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ICommitMessageViewModule
    {
    }

    public class CommitMessageViewModule : ViewModuleContainer, ICommitMessageViewModuleReact, ICommitMessageViewModule, ReactViewControl.IViewModule
    {



        private ICommitMessageView view;
        public virtual ICommitMessageView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        /// <Summary>Provide adapter to the private view.</Summary>
        internal ICommitMessageView GetViewAdapter(string viewName)
        {
            // The adapter is created on first use and then reused, so a viewName given in a later
            // call has no effect.
            return view ?? (view = new CommitMessageViewAdapter(this, viewName));
        }

        public event CommitMessageViewOnMessageChangedEventHandler OnMessageChanged;

        /// <summary>
        /// A double, passed to the script as is; this class does not check values such as 0 or
        /// fractions.
        /// </summary>
        public double MaxChars { get; set; }



        public string GetMessage()
        {
            // EvaluateMethod returns the script's result typed as string, unlike the ExecuteMethod
            // call in SetMessage, which yields no result.
            return ExecutionEngine.EvaluateMethod<string>(this, "getMessage");
        }

        public void SetMessage(string message)
        {
            ExecutionEngine.ExecuteMethod(this, "setMessage", message);
        }




        /** Constructors ***********/

        public CommitMessageViewModule() : base() { }


        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/CommitMessage.view.js";

        protected override string NativeObjectName => "CommitMessageView";

        protected override string ModuleName => "CommitMessage.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events => new string[]{
            "onMessageChanged"
        };

        /// <summary>
        /// Built anew on every read, so the current MaxChars is sent; maxChars is the only key.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("maxChars", MaxChars),
        };


        internal interface IProperties
        {
            void OnMessageChanged(string message);
        }


            private class Properties: IProperties
            {
                protected CommitMessageViewModule Owner { get; }

                public Properties(CommitMessageViewModule owner)
                {
                    Owner = owner;
                }


                public void OnMessageChanged(string message)
                {
                    // The edited text reaches subscribers unchanged; with no subscriber, the call
                    // does nothing.
                    Owner.OnMessageChanged?.Invoke(message);
                }

            }


    }
}
