/*
 * Screen action flow kinds default their name to "Action", use a fixed help id and narrow how
 * import resolves references to them. CreateReferenceOnImport keeps the base result only when the
 * resolved action's parent is a content node that also contains the referring object. A null base
 * result, a parent that is not a content node, or a referer outside that parent all yield null.
 */
#nullable enable

using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractScreenActionFlowKind : AbstractContentNodeActionFlowKind
        {
            public override AbstractObject? CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                var actionFlowAbstractObject = base.CreateReferenceOnImport(args);

                if (actionFlowAbstractObject == null)
                    return null;

                if (actionFlowAbstractObject.GetParent() is not IContentNode actionFlowParent
                 || args.Referer.AsAbstractObject.IsChildOf(actionFlowParent) == false)
                    return null;

                return actionFlowAbstractObject;
            }

            public override string DefaultName
            {
                get
                {
                    return "Action";
                }
            }

            public override int HelpId
            {
                get
                {
                    return 7015;
                }
            }
        }
    }
}
