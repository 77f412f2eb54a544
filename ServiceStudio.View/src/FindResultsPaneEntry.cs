/*
 * Base class for a find-results row that points to a model object, the object that owns the
 * matched property, the property itself and a text selection. Model objects can be reloaded after
 * the row is created. Object and PropertyOwner therefore compare a stored ViewGeneration with the
 * current one, and on a change they follow TryGetReplacement while the object is not loaded,
 * caching the result. The location members walk up the parent chain to find where the match sits
 * and build a backslash-separated path. Subclasses decide whether a row is still valid.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    public abstract class FindResultsPaneEntry
    {
        AbstractObject obj;
        AbstractObject propertyOwner;

        private readonly PropertyDescriptor property;
        private ServiceStudio.Presenter.TextSelection selection;

        /// <summary>
        /// ViewGeneration values from the last time obj and propertyOwner were resolved. A mismatch
        /// triggers the replacement walk.
        /// </summary>
        private long objGeneration;
        private long propertyOwnerGeneration;

        public abstract bool IsValid { get; }

        public FindResultsPaneEntry(AbstractObject obj, AbstractObject propertyOwner, PropertyDescriptor property, ServiceStudio.Presenter.TextSelection selection)
        {
            this.obj = obj;
            this.propertyOwner = propertyOwner;
            this.property = property;
            this.selection = selection;

            // views are recreated after the entry creation, so lets make sure to always check the replaced objects after this fact
            objGeneration = obj.ViewGeneration;
            propertyOwnerGeneration = propertyOwner.ViewGeneration;
        }
        
        public AbstractObject Object
        {
            get
            {
                // The replacement chain is followed only after a generation change. Otherwise the
                // cached object is returned without any checks.
                if (objGeneration != obj.ViewGeneration)
                {
                    while (!obj.IsLoaded)
                    {
                        // Follows replacements until one is loaded. A null replacement stops the
                        // walk and keeps the last, still unloaded, object.
                        var replacement = obj.TryGetReplacement();
                        if (replacement == null)
                        {
                            break;
                        }
                        obj = replacement;
                    }
                    // Records the generation of the object finally chosen, so later reads skip the
                    // walk until it changes again.
                    objGeneration = obj.ViewGeneration;
                }
                return obj;
            }
        }

        public bool IsDisabled
        {
            get
            {
                // Reads through Object, so the check applies to the refreshed replacement.
                return Object.IsDisabledNode();
            }
        }

        public AbstractObject PropertyOwner
        {
            get
            {
                // Same refresh rule as Object, applied to the property owner.
                if (propertyOwnerGeneration != propertyOwner.ViewGeneration)
                {
                    while (!propertyOwner.IsLoaded)
                    {
                        var replacement = propertyOwner.TryGetReplacement();
                        if (replacement == null)
                        {
                            break;
                        }
                        propertyOwner = replacement;
                    }
                    propertyOwnerGeneration = propertyOwner.ViewGeneration;
                }
                return propertyOwner;
            }
        }

        public PropertyDescriptor Property
        {
            get
            {
                return property;
            }
        }

        public ServiceStudio.Presenter.TextSelection TextSelection
        {
            get
            {
                return selection;
            }
            protected set
            {
                selection = value;
            }
        }

        public string PropertyDisplayName
        {
            get
            {
                // Returns null when no property was given. It reads the propertyOwner field, which
                // only changes when PropertyOwner is read.
                return this.property?.GetDisplayNameWithGroup(propertyOwner);
            }
        }

        public AbstractObject LocationObject
        {
            get
            {
                // A match inside a query is located at the query itself, before any walk up the
                // tree.
                var query = obj.FindParent<AbstractQuery>();
                if (query != null)
                {
                    return query;
                }

                // An object with no parent is its own location.
                var location = obj.GetParent();
                if (location == null)
                {
                    return obj;
                }
                // Climbs to the nearest ancestor whose kind is shown in the ESpace tree.
                while (!location.AbstractObjectKind.IsShownInESpaceTree)
                {
                    location = location.GetParent();
                }
                return location;
            }
        }

        public Icon LocationIcon
        {
            get
            {
                AbstractObject location = LocationObject;
                // An ESpace location gets an empty icon; any other location uses its own icon.
                return (location is ESpace) ? Icon.Empty : location.Icon;
            }
        }

        public virtual string LocationName
        {
            get
            {
                var location = LocationObject;
                var result = "";
                // Builds the path from the location up to, but not including, the first ESpace or
                // Reference. Example: C under B under A under an ESpace gives A\B\C. A location
                // that is itself an ESpace gives an empty string.
                while (!(location is ESpace || location is Reference))
                {
                    result = result.IsEmpty() ? location.DisplayName : location.DisplayName + "\\" + result;
                    location = location.GetParent();
                }
                return result;
            }
        }

        public string Element
        {
            get
            {
                // Uses the refreshed Object, so the kind name reflects any replacement.
                return Object.AbstractObjectKind.GetDisplayName(Object);
            }
        }
    }
}
