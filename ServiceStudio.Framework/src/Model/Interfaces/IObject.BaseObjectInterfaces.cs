using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
// The metadata children of an object with metadata, as every built object holds them (Metadata: ISSSequence<AbstractMetadata>).
using ChildMetadataSequence = ServiceStudio.Model.ISSSequence<ServiceStudio.Model.AbstractMetadata>;

namespace ServiceStudio.Model.Interfaces {
    /// <summary>
    /// Root contract for model objects, combining tracking, serialization, identity, XML, command,
    /// import, paste, drag and drop support so any model element can take part in all of them.
    /// </summary>
    public partial interface IObject : global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
    }

    public partial interface IIntermediateObject : IObject {
        void SetIntermediateParent(IParent<AbstractObject> newParent) => AsAbstractObject.LoadParent(newParent.AsAbstractObject);
    }

    public interface IObjectWithObjectKind {
        AbstractObjectKind AbstractObjectKind {
            get;
        }
    }

    public partial interface IObjectWithMetadata : IObject {
        ChildMetadataSequence Metadata {
            get;
            set;
        }
    }

    public interface IObjectWithNoMetadata : IObject {
        /*
         * This is for objects that are inside canonical objects and therefore don't have metadata.
         */
    }

    /// <summary>
    /// Description is redeclared with new so that it is a separate member from any Description
    /// inherited from other interfaces; an implementor serving both contracts must keep them in
    /// agreement.
    /// </summary>
    public interface IObjectWithName : IObject {
        string Name {
            get;
        }

        new string Description {
            get;
            set;
        }
    }

    /// <summary>
    /// Used as a nullable property, so null is distinct from NotApplicable and means no scope was
    /// given.
    /// </summary>
    public enum DocumentationScope {
        NotApplicable, //objects which documentation is not done within the summary object.
        Inner,
        Outer
    }

    public interface IObjectWithDocumentation : IObject {
        global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NamePropertyDescriptor {
            get;
        }

        string Documentation {
            get;
        }

        /// <summary>
        /// Nullable, so null must be handled apart from every DocumentationScope value.
        /// </summary>
        DocumentationScope? DocumentationScope {
            get;
        }

        string SummaryTableEntryCaption {
            get;
        }
    }

    public interface IObjectWithInternalName : IObject {
        string InternalName {
            get;
            set;
        }
    }

    /// <summary>
    /// The name is read here and written through SetName (see the other part of this interface).
    /// </summary>
    public partial interface IObjectWithWritableName : IObject {
        string Name {
            get;
        }
    }

    /// <summary>
    /// The result may be null when no property of that name exists, so callers must check before
    /// use.
    /// </summary>
    public partial interface IObjectWithPropertiesReferedByName : IObject {
        // NOTE: there are some special build-in nodes that do not have an imediate
        // instance for them, but have also the IHasPropertiesWithName features
        [return:MaybeNull]
        AbstractObject FindPropertyByName(string name) =>
            AsAbstractObject.DirectChildren.OfType<IPropertyObject>().FirstOrDefault(p => p.AssociatedProperty.AsPropertyDescriptor.Name == name)?.AsAbstractObject;
    }

    public interface IReferedByName : IObject {
        string ReferedByName => AsAbstractObject.Name;
    }

    public interface IObjectWithXpath: IObject
    {
        /*
        * Defines the xpath expression to be used for the given parent
        */
        string GetXPathForParent(IParent<AbstractObject> parent);
    }

    /*
     * Classes that have to print their aliases in the toString implement this interface
     */
    public interface IObjectWithQueryAlias {
        string Alias {
            get;
            set;
        }
    }

    public partial interface IObjectWithDescription {
        string Description {
            get;
            set;
        }
    }

    public interface ITagableObject {
        AbstractObject Tag {
            get;
            set;
        }
    }

    public interface IExportable {
        bool Shared {
            get;
        }
        // Allow objects to define how their extra data (NOTE: no references) to the export file 
        string ExportFileName {
            get;
        }
    }

    /// <summary>
    /// Null means the object carries no version number, which is not the same as version zero.
    /// </summary>
    public interface IVersionable {
        int? VersionNumber {
            get;
        }
    }

    public interface IObjectWithResultExpression : IObject {
        global::BridaNia.CodeGeneration.Expression Result {
            get;
        }
    }
}
