/*
 * Keeps one process-wide message provider, built lazily from a factory registered through
 * SetInstance, and declares what concrete providers implement: showing messages, prompting for an
 * option and directing output. SetInstance only stores the factory. The next read of Instance runs
 * it under the same type lock, keeps the result and drops the factory.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Messages;

namespace ServiceStudio.Presenter
{
    public abstract class AbstractMessagesProvider
    {
        private static AbstractMessagesProvider _instance;
        private static Func<AbstractMessagesProvider> _constructor;

        public static AbstractMessagesProvider Instance {
            get {
                // The factory runs once and is then cleared, so later reads return the stored
                // instance. Until a factory is set, the result is null.
                lock (typeof (AbstractMessagesProvider)) {
                    if (_constructor != null) {
                        _instance = _constructor.Invoke();
                        _constructor = null;
                    }
                }
                
                return _instance;
            }
        }

        /// <summary>
        /// A new factory replaces any pending one; the current instance stays until Instance is
        /// next read.
        /// </summary>
        public static void SetInstance(Func<AbstractMessagesProvider> constructor) {
            lock (typeof (AbstractMessagesProvider)) {
                _constructor = constructor;
            }
        }
        public abstract void RedirectOutputToConsole();
        public abstract void SetOutputFile(string filename, bool append);

        public abstract ShowMessageResult ShowBootstrapFromExcelMessage(
            MessageDefinition message, 
            string entityName,
            List<Triplet<string, Pair<string, bool>, string>> mappings,
            ITopLevelPresenter topLevelPresenter);

        public abstract ShowMessageResult ShowMessage(
            MessageDefinition message, bool isModal, ITopLevelPresenter topLevelPresenter, Uri url = null,
            string urlText = null, string customIcon = null, IMessageRichContent[] richContentInfo = null);

        public abstract int? SelectOption<T>(string title, string prompt, T[] options, ITopLevelPresenter topLevelPresenter);
    }
}
