/*
 * Base for client action reference kinds: it has a fixed icon, is shown under the Logic tab, is
 * allowed in Mobile and Web eSpaces, is a compilation unit and counts its referers.
 */
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public abstract class AbstractReferenceClientActionKind: AbstractReferenceActionKind
    {
        protected AbstractReferenceClientActionKind()
        {
        }

		/// <summary>
		/// Also allowed while the owner eSpace is generating a signature, if the parent or an
		/// ancestor is a Reference flagged IsServiceCenterReference; with no enclosing Reference,
		/// ?? false makes this branch fail.
		/// </summary>
		public override bool IsAllowedInRuntimeKind(AbstractObject parentObject) {
			return base.IsAllowedInRuntimeKind(parentObject) 
			       || parentObject.OwnerESpace.GeneratingSignature 
			       && (parentObject.FindParentOrSelf<Reference>()?.IsServiceCenterReference ?? false);
		}

        public sealed override Icon Icon => _icon;

        private static Icon _icon = "ServiceStudio.Framework/Images/ClientAction.ico".ToIcon();

        public override string ESpaceTreeTab { get { return ModelFrameworkConstants.ESpaceTreeTabsConstants.Logic; } }

        public override RuntimeKind RuntimeKind => RuntimeKind.Mobile | RuntimeKind.Web;

        public override bool IsCompilationUnit { get { return true; } }

        public override int PropertyHelpId { get { return 30098; } }

        public override int HelpId { get { return 30099; } }

        public override string DocName { get { return "ClientActionReference"; } }

        public override bool CountReferers { get { return true; } }

        public override bool DocSummary { get { return true; } }
    }
}
