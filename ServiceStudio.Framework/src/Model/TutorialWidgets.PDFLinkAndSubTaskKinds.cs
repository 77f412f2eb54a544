/*
 * Describes two tutorial widget types, a PDF link and a sub-task, alongside an empty ListItem
 * partial. Each widget's nested Kind gives the model its tag name, display name, icon and software
 * unit class. It also supplies the factories used on load, on merge and inside a parent, the
 * ordered property list and the child collections. When scope is built, each widget's scope cache
 * adds its entries. The sub-task cache adds every local variable on top of the base entries, while
 * the PDF link cache adds nothing of its own.
 */
using System;
using System.Xml.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using System.Linq;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using static ServiceStudio.Model.TextResources;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using C5;
using BridaNia.Model;
using BridaNia.Model.Internal;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class ListItem: AbstractTutorialWidget, IHtmlElementWidget
        {
            #region Inner Classes
            //-----------------------------------------------------------------

            #endregion

            #region Kind

            #endregion
        }
        /// <summary>
        /// Class to represent a PDFLink in e-Space.
        /// </summary>
        public sealed partial class PDFLink: TutorialWidgets.AbstractLink
        {
            #region Inner Classes
            //-----------------------------------------------------------------
            private class PDFLinkScopeCache : TutorialWidgets.AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field; the explicit cast throws
                /// InvalidCastException if that field holds anything other than a PDFLink.
                /// </summary>
                private TutorialWidgets.PDFLink Owner
                {
                    get
                    {
                        return (TutorialWidgets.PDFLink)owner;
                    }
                }

                public PDFLinkScopeCache(TutorialWidgets.PDFLink owner): base(owner)
                {
                }
                /// <summary>
                /// Only delegates to the base, so a PDF link exposes exactly the scope entries of
                /// an abstract link and contributes none of its own.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a PDF link; it adds no state or behaviour and only fixes the owner
            /// type through the constructor and the Owner cast.
            /// </summary>
            private class PDFLinkScopeEntry: TutorialWidgets.AbstractLink.AbstractLinkScopeEntry
            {
                private TutorialWidgets.PDFLink Owner
                {
                    get
                    {
                        return (TutorialWidgets.PDFLink)OwnerObject;
                    }
                }

                /// <summary>
                /// Passes parent entry, context and owner straight to the abstract link entry; the
                /// PDFLink parameter type is what keeps the Owner cast valid.
                /// </summary>
                public PDFLinkScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.PDFLink owner): base(parent, context, owner)
                {
                }
            }

            #endregion

            #region Kind
            /// <summary>
            /// Class to describe this object kind.
            /// </summary>
            public sealed partial class Kind: TutorialWidgets.AbstractLinkKind<TutorialWidgets.PDFLink.Kind>
            {
                /// <summary>
                /// Shared by every PDFLink.Kind instance; the static constructor fills it once,
                /// when the type is first initialised, so later Icon reads reuse the same object.
                /// </summary>
                private static readonly Model.Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/PDFLink.ico");
                }

                #region Default implementation

                /// <summary>
                /// Tag name carries the TutorialWidgets prefix, while DisplayName below is the bare
                /// name.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "TutorialWidgets.PDFLink";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "PDFLink";
                    }
                }

                public override global::ServiceStudio.Model.Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Loader and merge paths build the widget the same way, from its existing
                /// ObjectKey alone, with no parent attached at this point.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new PDFLink(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new PDFLink(key);
                }

                /// <summary>
                /// Creates the widget under the given parent and returns it as an
                /// AbstractTopLevelWidget, which PDFLink must be through AbstractLink.
                /// </summary>
                public override TutorialWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<TutorialWidgets.AbstractTopLevelWidget> parent)
                {
                    return new PDFLink(parent);
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.TutorialWidgets_PDFLink;
                    }
                }

                /// <summary>
                /// Iterator property, so each enumeration yields the three pairs afresh, in this
                /// order: custom style, the Value property inherited from AbstractLink, then the
                /// PDF link's own ResourceName.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.AbstractLink.ValuePropertyDescriptor, TutorialWidgets.AbstractLink.ValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.PDFLink.ResourceNamePropertyDescriptor, TutorialWidgets.PDFLink.ResourceNamePropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties for this kind; returning an empty sequence rather than
                /// null lets callers enumerate it directly.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// A PDF link declares a single child collection, the metadata collection shared by
                /// non-reference widgets.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }
                #endregion
            }
            #endregion

        }
        /// <summary>
        /// Class to represent a Sub-Task in e-Space.
        /// </summary>
        public sealed partial class SubTask: AbstractTutorialWidget, IReferedInScope, IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, IHtmlElementWidget, ITopLevelTutorialWidgetParent
        {
            #region Inner Classes
            //-----------------------------------------------------------------
            private class SubTaskScopeCache : AbstractTutorialWidget.AbstractTutorialWidgetScopeCache
            {
                private TutorialWidgets.SubTask Owner
                {
                    get
                    {
                        return (TutorialWidgets.SubTask)owner;
                    }
                }

                public SubTaskScopeCache(TutorialWidgets.SubTask owner): base(owner)
                {
                }
                /// <summary>
                /// Runs the base entries first, then the local variables. If AvoidEntry reports the
                /// local variables collection should be skipped, only the base entries remain. For
                /// example, a sub-task with two local variables gets both added, in the
                /// collection's order, after whatever the base added.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                    if (!AvoidEntry(TutorialWidgets.SubTask.LocalVariablesCollectionMetadata))
                    {
                        // Apply invokes the delegate once per local variable, and each Add call
                        // puts that variable into this cache.
                        Owner.LocalVariables.Apply(delegate (Variables.LocalVariable obj)
                        {
                            Add(obj);
                        });
                    }
                }
            }

            /// <summary>
            /// Scope entry for a sub-task; like the PDF link entry, it only narrows the owner type
            /// and forwards constructor arguments.
            /// </summary>
            private class SubTaskScopeEntry : AbstractTutorialWidget.AbstractTutorialWidgetScopeEntry
            {
                private TutorialWidgets.SubTask Owner
                {
                    get
                    {
                        return (TutorialWidgets.SubTask)OwnerObject;
                    }
                }

                /// <summary>
                /// The SubTask parameter type is what keeps the Owner cast above from failing.
                /// </summary>
                public SubTaskScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.SubTask owner): base(parent, context, owner)
                {
                }
            }

            #endregion

            #region Kind
            /// <summary>
            /// Class to describe this object kind.
            /// </summary>
            public sealed partial class Kind: AbstractTutorialWidgetKind<TutorialWidgets.SubTask.Kind>
            {
                private static readonly Model.Icon _icon;
                /// <summary>
                /// Same one-time icon loading as the PDF link kind, with the sub-task image path.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SubTask.ico");
                }

                #region Default implementation

                public override string TagName
                {
                    get
                    {
                        return "TutorialWidgets.SubTask";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        // Display name contains a space, unlike the tag name.
                        return "Sub Task";
                    }
                }

                public override global::ServiceStudio.Model.Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Both the loader and merge factories construct from the key; unlike PDFLink.Kind,
                /// this kind overrides no in-parent factory here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new TutorialWidgets.SubTask(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new TutorialWidgets.SubTask(key);
                }

                /// <summary>
                /// Both conditions must hold. The base check must pass, and the parent kind must be
                /// the SubTasksContainer kind's Instance, compared with ==. So a sub-task offered
                /// to any other parent kind is rejected even when the base check passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.SubTasksContainer.Kind>.Instance;
                }

                /// <summary>
                /// Fixed to true for sub-tasks; the PDF link kind leaves this property to its base.
                /// </summary>
                public override bool MustBeMatchedByKey
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Fixed to true, so this kind reports that sub-tasks are shown in the eSpace tree.
                /// </summary>
                public override bool IsShownInESpaceTree
                {
                    get
                    {
                        return true;
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.TutorialWidgets_SubTask;
                    }
                }

                /// <summary>
                /// Two properties, yielded in order: custom style first, then the sub-task's Name.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialWidgets.SubTask.NamePropertyDescriptor, TutorialWidgets.SubTask.NamePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields five collections in fixed order: metadata, local variables, preparation,
                /// task validations and child widgets. The local variables collection is the same
                /// one the scope cache consults through AvoidEntry when adding variables.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return TutorialWidgets.SubTask.LocalVariablesCollectionMetadata;
                        yield return TutorialWidgets.SubTask.PreparationCollectionMetadata;
                        yield return TutorialWidgets.SubTask.TaskValidationsCollectionMetadata;
                        yield return TutorialWidgets.SubTask.ChildWidgetsCollectionMetadata;
                    }
                }

                #endregion
            }
            #endregion
        }
    }
}
