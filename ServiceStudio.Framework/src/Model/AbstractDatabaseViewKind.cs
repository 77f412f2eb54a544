/*
 * Base kind for database views: listed in the eSpace tree under the "Views" folder of the "Data"
 * tab, hidden from tools, and documented as "View".
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public abstract class AbstractDatabaseViewKind : AbstractObjectKind {

        public sealed override Icon Icon => _icon;
        /// <summary>
        /// Views reuse the entity icon image.
        /// </summary>
        private static Icon _icon = "ServiceStudio.Framework/Images/Entity.ico".ToIcon();

        protected override string ESpaceTreeFolder => "Views";
        public override string ESpaceTreeTab => "Data";

        public override bool IsShownInESpaceTree => true;

        public override bool KindIsShownInTools => false;

        public override string DocName => "View";

        protected AbstractDatabaseViewKind() : base() { }
    }
}
