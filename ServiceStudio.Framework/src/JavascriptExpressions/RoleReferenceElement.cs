/*
 * Models a role reference inside a JavaScript expression, written under the RoleReference tag and
 * rendered through the role scope name helper of JavascriptNode.
 */
using JetBrains.Annotations;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using System;

namespace ServiceStudio.JavascriptExpressions
{
    public class RoleReferenceElement : ReferenceElement
    {

        /// <summary>
        /// The JetBrains annotation makes code analysis treat this type as created implicitly
        /// rather than by direct calls to this constructor.
        /// </summary>
        [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature)]
        internal RoleReferenceElement(JavascriptExpression owner) : base(owner)
        {
        }

        public RoleReferenceElement(IUndoDeserializer reader, JavascriptExpression owner) : base(reader, owner)
        {
        }

        public RoleReferenceElement(string ownerName, AbstractObject reference) : base(ownerName, reference)
        {
        }

        public override string TagName => "RoleReference";

        public override JavascriptElement CreateClone(Func<AbstractObject, AbstractObject> mapper)
        {
            // Only the target object goes through the mapper; the name is copied unchanged.
            return new RoleReferenceElement(ReferenceName, mapper(GetObjectReference()));
        }

        public override string Text => JavascriptNode.GetScopeObjectRefNameForRole(ReferenceName);
    }
}
