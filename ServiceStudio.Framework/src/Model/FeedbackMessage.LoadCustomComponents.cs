namespace ServiceStudio.Model {
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    /// Members of NRNodes.FeedbackMessage cut from NRNodes.ExecuteClientActionAndFeedbackMessage.cs, of another generator design (AbstractObject.ObjectLoader
    /// loading, CollectLanguages(Set), ChildrenDependOnProviders, none declared by the built AbstractNode; left out of the build).
    /// </summary>
    public static partial class NRNodes {
        public sealed partial class FeedbackMessage {
            /// <summary>
            /// The base components load first; the message expression is then read against its
            /// property metadata, with the current field passed in as the fallback value.
            /// </summary>
            protected override void LoadCustomComponents(AbstractObject.ObjectLoader loader) {
                base.LoadCustomComponents(loader);
                Message = loader.GetExpression(NRNodes.FeedbackMessage.MessagePropertyMetadata, _message, false);
            }

            /// <summary>
            /// Assumes the message was loaded or assigned; with a null message this call throws.
            /// </summary>
            public override void CollectLanguages(Set<string> languages) {
                base.CollectLanguages(languages);
                Message.CollectLanguages(languages);
            }

            /// <summary>
            /// True, so child entries are treated as depending on providers for this step.
            /// </summary>
            protected override bool ChildrenDependOnProviders {
                get {
                    return true;
                }
            }
        }
    }
}
