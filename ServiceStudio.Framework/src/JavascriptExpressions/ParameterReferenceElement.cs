/*
 * Models a parameter reference inside a JavaScript expression; unlike the action and role variants
 * its tag is the generic Reference, and its text comes from the parameter scope name helper.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Properties;
using ServiceStudio.Undo;

using JetBrains.Annotations;

namespace ServiceStudio.JavascriptExpressions
{
    public class ParameterReferenceElement : ReferenceElement
    {

        [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature)]
        internal ParameterReferenceElement(JavascriptExpression owner) : base(owner)
        {
        }

        public ParameterReferenceElement(IUndoDeserializer reader, JavascriptExpression owner) : base(reader, owner)
        {
        }

        public ParameterReferenceElement(string ownerName, AbstractObject reference) : base(ownerName, reference)
        {
        }

        public override string Text => JavascriptNode.GetScopeObjectRefNameForParameter(ReferenceName);

        public override string TagName => "Reference";

        public override JavascriptElement CreateClone(System.Func<AbstractObject, AbstractObject> mapper)
        {
            // Cloning pairs the mapped target with the unchanged name, so the copy's Text is still
            // derived from ReferenceName.
            return new ParameterReferenceElement(ReferenceName, mapper(GetObjectReference()));
        }
    }
}
