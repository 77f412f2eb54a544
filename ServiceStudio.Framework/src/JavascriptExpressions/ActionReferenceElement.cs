/*
 * Models an action reference inside a JavaScript expression: it is written under the
 * ActionReference tag and renders through the action-specific scope name helper of JavascriptNode.
 */
using JetBrains.Annotations;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using System;

namespace ServiceStudio.JavascriptExpressions
{
    public class ActionReferenceElement : ReferenceElement
    {
        [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature)]
        internal ActionReferenceElement(JavascriptExpression owner) : base(owner)
        {
        }

        public ActionReferenceElement(IUndoDeserializer reader, JavascriptExpression owner) : base(reader, owner)       {
        }

        public ActionReferenceElement(string ownerName, AbstractObject reference) : base(ownerName, reference)
        {
        }

        public override string TagName => "ActionReference";

        public override JavascriptElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            // The copy keeps the stored ReferenceName, and its target becomes whatever the mapper
            // returns for the current object, so a copy can follow remapped objects.
            return new ActionReferenceElement(ReferenceName, mapper(GetObjectReference()));
        }

        public override string Text => JavascriptNode.GetScopeObjectRefNameForAction(ReferenceName);
    }
}
