/*
 * Base kind for exceptions, listed in the eSpace tree under the "Exceptions" folder of the "Logic"
 * tab, with a sealed icon and the exception handlers help topic.
 */
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model {
    public abstract class AbstractExceptionKind : AbstractObjectKind {
        public sealed override Icon Icon => _icon;
        private static Icon _icon = "ServiceStudio.Framework/Images/Exception.ico".ToIcon();

        protected override string ESpaceTreeFolder => "Exceptions";

        public override string ESpaceTreeTab => "Logic";

        /// <summary>
        /// Same DisallowImportFromIfRoot flag as entity indexes and element action signatures.
        /// </summary>
        protected override bool DisallowImportFromIfRoot => true;

        public override bool IsShownInESpaceTree => true;

        public override int HelpId => (int)HelpTopicsIds.ExceptionsAndExceptionHandlers;

        protected AbstractExceptionKind() : base() { }
    }
}
