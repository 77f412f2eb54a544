/*
 * Base kind for entity indexes: shown in the eSpace diff tree, flagged DisallowImportFromIfRoot,
 * documented as "Index", with a sealed shared icon.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model {
    public abstract class AbstractEntityIndexKind : AbstractObjectKind {
        public sealed override Icon Icon => _icon;
        private static Icon _icon = "ServiceStudio.Framework/Images/EntityIndex.ico".ToIcon();

        protected override bool DisallowImportFromIfRoot => true;

        public override bool IsShownInESpaceDiffTree => true;

        /// <summary>
        /// Index names get a tighter NameLimit (28) than attributes (50).
        /// </summary>
        public override int NameLimit => 28;

        public override string DocName => "Index";

        protected AbstractEntityIndexKind() : base() { }
    }
}
