/*
 * Base kind for data tables, with one shared icon that subclasses cannot override and no stored
 * text resources.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractDataTableKind : AbstractObjectKind {

        public sealed override Icon Icon => _icon;
        private static Icon _icon = "ServiceStudio.Framework/Images/DataTable.jpg".ToIcon();

        public override bool StoresTextResources => false;

        protected AbstractDataTableKind() : base() { }
    }
}
