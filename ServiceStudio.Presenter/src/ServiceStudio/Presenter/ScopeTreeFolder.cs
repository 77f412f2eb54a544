/*
 * A scope tree folder that groups entries under a parent scope entry. It takes its display name
 * and icon from the model object owning the root of that entry chain, chosen by the folder name.
 * "Parameters" takes both from the enclosing content node, "Aggregate" takes only the icon of the
 * handler's event, and "Locals" takes both from the nearest custom-locals scope object. Other
 * names keep the given name and an empty icon. Equality also requires equal owners.
 */
using Model = ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public sealed class ScopeTreeFolder:TreeFolder<ScopeEntry>
    {
        private readonly Model.AbstractObject owner;

        readonly string name;
        readonly Model.Icon icon;

        public Model.AbstractObject Owner
        {
            get { return owner; }
        }

        public override string DisplayName
        {
            get { return name; }
        }

        public override Model.Icon Icon
	    {
	        get { return icon; }
	    }

        public ScopeTreeFolder(string name, Model.AbstractObject owner, ScopeEntry parent):base(name, parent)
        {
            this.name = name;
            this.icon = Model.Icon.Empty;
            // The parent must be non-null. The walk climbs to the topmost entry, whose OwnerObject
            // is searched for the source of the name and icon.
            var rootParent = parent;
            while (rootParent.Parent != null)
            {
                rootParent = rootParent.Parent;
            }

            switch (name)
            {
                case "Parameters":
                    var parentContent = rootParent.OwnerObject.FindParentOrSelf<Model.NRNodes.AbstractContentNode>();
                    if (parentContent != null)
                    {
                        this.name = parentContent.Name;
                        this.icon = parentContent.Icon;
                    }
                    break;
                case "Aggregate":
                    var pieDataCustomEvent = rootParent.OwnerObject.FindParentOrSelf<Model.CustomEventHandler>();
                    if (pieDataCustomEvent != null && pieDataCustomEvent.Event != null)
                    {
                        this.icon = pieDataCustomEvent.Event.AsAbstractObject.Icon;
                    }
                    break;
                case "Locals":
                    var scopeObject = FindScopeObject(rootParent.OwnerObject);
                    if (scopeObject == null)
                    {
                        break;
                    }
                    this.name = scopeObject.AsAbstractObject.Name;
                    this.icon = scopeObject.AsAbstractObject.Icon;
                    break;
            }

            this.owner = owner;
        }

        /// <summary>
        /// Returns the nearest custom-locals scope object at or above entryObject, stepping past
        /// intermediate objects to the next such ancestor, or null if none is found.
        /// </summary>
        private static Model.Interfaces.IObjectWithCustomLocalsScopeFolder FindScopeObject(Model.AbstractObject entryObject)
        {
            var scope = entryObject.FindParentOrSelf<Model.Interfaces.IObjectWithCustomLocalsScopeFolder>();
            while (scope != null && scope is Model.Interfaces.IIntermediateObject)
            {
                scope =  scope.AsAbstractObject.FindParent<Model.Interfaces.IObjectWithCustomLocalsScopeFolder>();
            }
            return scope;
        }

        public override bool Equals(object obj)
        {
            if (! base.Equals(obj) ||  (!(obj is ScopeTreeFolder))  )
                return false;
            // The static object.Equals counts two null owners as equal.
            return Equals(this.Owner, (obj as ScopeTreeFolder).Owner);
        }

        public override int GetHashCode()
        {
            // Folding the owner into the base hash keeps folders that compare equal hashing alike.
            return (base.GetHashCode() ^ ObjectUtils.SafeGetHashCode(owner));
        }
    }
}
