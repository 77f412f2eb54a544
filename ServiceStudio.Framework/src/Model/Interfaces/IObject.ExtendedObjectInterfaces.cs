using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.Interfaces {
    public interface IObjectWithBoundsAndExtendedProperties : IObject {
        IListenableSequence<Annotation> ExtendedPropertyChildren {
            get;
        }

        Rect Bounds {
            get;
            set;
        }

        IEnumerable<CollectionMetadata> InheritedChildren {
            get;
        }
    }

    public interface IObjectWithMetadataDialogAction {
        DialogActionMetadata DialogAction {
            get;
            set;
        }
    }

    public interface IObjectWithMetadataWindow {
        WindowMetadata Window {
            get;
            set;
        }
    }

    public interface IObjectWithInternalModel : IObject, IObjectWithObjectKind {
        InternalModel InternalModel {
            get; // if InternalModel is null, then InternalModel = AbstractObjectKind.CreateInternalModel();
        }
    }

    public interface IObjectWithExternalModel : IObject {
        ExternalModel ExternalModel {
            get;
        }
    }

    /// <summary>
    /// VisibilityLevel is redeclared with new, hiding any member of the same name reached through
    /// IObject.
    /// </summary>
    public interface IHasVisibilityLevel : IObject {
        new VisibilityLevel VisibilityLevel {
            get;
            set;
        }

        /*
         * This is for objects whose Visibility Level is invariant to the object that is hosting such object.
         * For example when an element is dragged and dropped into another element on the ESpace
         * its visibility level does not change
         */
        bool AllowsVisibilityLevelIncrease => true;

        /*
        * This is for the Toolbox, prevent users from changing the allowed visibility level for an object
        */
        bool AllowsVisibilityLevelChange => true;

        /*
        * If all objects of the current ObjectKind have the same visibility level, return it.
        * If they are not, return null.
        */
        VisibilityLevel? SingleAllowedVisibilityLevel {
            get;
        }

        /*
        * Returns whether the new set is consistent with the current kind, or inconsistent.
        * This is for kinds that can have all objects of the same visibility level
        * or different visibility levels. (Like Outcome that can be Public or Private).
        * Return whether the new set is consistent or not with the current one.
        */
        bool IsAllowedVisibilityLevelSetConformant(VisibilityLevelSet newVisibilityLevelSet);

        /*
        * This is for when a kind can only have a subset of the visibility level types.
        * (Like WebBlock that is always Private or Public).
        * Return the set of allowed visibility levels.
        */
        Set<VisibilityLevel> AllowedVisibilityLevelSet {
            get;
        }
    }
    
    /// <summary>
    /// Outcome of matching one imported visual settings reference; written back through the ref
    /// parameter of ImportVisualSettingsReference.
    /// </summary>
    public enum ReferenceImportResult {
        Matched,
        Mismatched,
        Unmatched,
        MatchedButNotSeen
    }

    /*
     * Objects that can be visually defined implement this interface to do element and text parameter mapping.
     */
    public interface IObjectWithVisualSettings : IObject {


        void SetVisualSettingsForValidElements(IEnumerable<global::ServiceStudio.PluginAPI.GuidedTour.UIElement> newElements, IEnumerable<UIText> newTexts);

        /// <summary>
        /// importResult is passed by ref so the caller receives the match outcome alongside the
        /// returned flag.
        /// </summary>
        bool ImportVisualSettingsReference(ObjectKeyReferenceKey reference, ref ReferenceImportResult importResult);
    }

    /*
    * When an IBaseConvertible becomes another ObjectKind, this interface provides the way to
    * merge the relevant content in the old back-end node into the new one.
    */
    public interface IObjectWithContentReusableOnConversion {
        void CopyContentToConvertedObject(IBaseConvertible convertedObject);
    }

    /// <summary>
    /// Both base interfaces declare a Description; an implementor must keep the two in agreement.
    /// </summary>
    public interface IObjectWithExtendedData : IObjectWithName, IObjectWithDescription {
        IListenableSequence<Annotation> ExtendedPropertyChildren {
            get;
        }

        /*
         * Returns all the child objects of this type whose Kind is AnnotationKind.CustomProperty
         */
        IEnumerable<Annotation> ExtendedProperties {
            get;
        }

        /*
         * Returns the child object of this type whose Kind is AnnotationKind.CustomProperty and whose name is the given name.
         */
        Annotation FindExtendedPropertyByName(string itemName);
    }

    public interface IObjectWithUnitTestInformation : IObjectWithExtendedData, IBreakpointable, IWatchable {
    }
}
