/*
 * Entity attribute kinds keep the attribute defaults from AbstractAttributeKind and add a fixed
 * entity attribute icon and help topic.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model {
    /// <summary>
    /// Attribute of an entity. Based on <see cref='BridaNia.Model.Implementation.EntityAttribute'/>
    /// </summary>
    public abstract class AbstractEntityAttributeKind : AbstractAttributeKind {

        public sealed override Icon Icon => _icon;
        /// <summary>
        /// Built once by the static initializer and shared by all entity attribute kinds.
        /// </summary>
        private static Icon _icon = "ServiceStudio.Framework/Images/EntityAttribute.ico".ToIcon();

        public override int HelpId => (int)HelpTopicsIds.EntityAttributes;

        protected AbstractEntityAttributeKind() : base() { }
    }
}
