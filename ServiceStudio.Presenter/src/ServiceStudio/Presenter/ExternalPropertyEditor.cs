/*
 * Abstract contract for editors that give a property a display name and display that property of
 * an object.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter {
    public abstract class ExternalPropertyEditor {
        public abstract string GetDisplayName(PropertyDescriptor prop);
        public abstract void Display(AbstractObject obj, PropertyDescriptor prop);
    }
}
