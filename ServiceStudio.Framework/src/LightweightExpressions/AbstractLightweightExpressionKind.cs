/*
 * Base kind for lightweight expression objects. Such objects may only sit under a kind
 * implementing IObjectWithLightweightExpressionsKind, are keyed by collection index, store no text
 * resources and produce no scripting metadata.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.LightweightExpressions {
    public abstract class AbstractLightweightExpressionKind: AbstractObjectKind {

        public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
            return parentKind is IObjectWithLightweightExpressionsKind;
        }

        protected override bool UsesCollectionIndexAsKey => true;
        public override bool StoresTextResources => false;
        public override bool GenerateScriptingMetadata => false;
    }
}
