using System.Collections.Generic;
using ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using System.IO;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// This object represents the argument section when defining a placeholder content
        /// It contains other widgets that are specifying that argument
        /// Do not confuse this with NRWebWidgets.PlaceholderElementArgument.
        /// This object is different and can't be used interchangeably where NRWebWidgets.PlaceholderElementArgument is supposed to be used.
        /// It is not possible to create a collection or expression parameter using this object.
        /// </summary>
        public sealed partial class PlaceholderArgument : AbstractNRWebWidget, IPlaceholderContentWidget, IPlaceholderArgument
        {

            #region Constructor

            /// <exclude/>
            public PlaceholderArgument(ObjectKey key) : base(key)
            {
            }

            #endregion

            #region Kind

            /// <exclude/>
            public sealed new partial class Kind : AbstractNRWebWidgetKind<Kind>
            {
                /// <exclude/>
                public override string TagName
                {
                    get { return "NRWebWidgets.PlaceholderArgument"; }
                }

                /// <exclude/>
                public override string DisplayName
                {
                    get { return "Argument"; }
                }

                /// <exclude/>
                public override Icon Icon
                {
                    get { return _icon; }
                }


                /// <exclude/>
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                /// <exclude/>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new PlaceholderArgument(key);
                }

                /// <exclude/>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new PlaceholderArgument(key);
                }

                /// <exclude/>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The allowed parent depends on IsNorreRioBuildWithWebPlaceholders: when it is
                    // set, an argument may sit directly under a ReferenceCustomWidget, otherwise
                    // only under a ReferenceCustomPlaceholderWidget. Both branches also require
                    // BaseIsAllowedInKind to pass.
                    return BaseIsAllowedInKind(parentKind) &&
                        (IsNorreRioBuildWithWebPlaceholders?
                        parentKind is ReferenceCustomWidget.Kind :
                        parentKind is ReferenceCustomPlaceholderWidget.Kind);
                }

                /// <exclude/>
                public override bool AllowedInReactiveEmails
                {
                    get { return true; }
                }

                /// <exclude/>
                public override string DocName
                {
                    get
                    {
                        return "Placeholder";
                    }
                }

                /// <exclude />
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.PlaceholderArgument;
                    }
                }

                /// <exclude/>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Custom style is the only editable property, so nothing else about an
                        // argument can be set in the property grid.
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <exclude/>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // An argument exposes no runtime properties, so the sequence is always
                        // empty.
                        yield break;
                    }
                }

                /// <exclude />
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The argument holds widgets through the shared child widget collection,
                        // the same one the Scope method walks.
                        yield return AbstractNRWebWidget.ChildWidgetsCollectionMetadata;
                    }
                }

            }
            #endregion

            #region IPlaceholderArgument

            /// <exclude/>
            [ScopeElement("WidgetFrmArgT", "Widget")]
            public override IEnumerable<AbstractObject> Scope()
            {
                // Child widgets are yielded first, so they come before the parent placeholder in
                // scope.
                foreach (var widget in ChildWidgets)
                {
                    yield return widget.AsAbstractObject;
                }

                //Scoping the parent to allow to reference the parent placeholder and its arguments
                if (this._placeholder != null)
                {
                    yield return ((IObject)_placeholder).AsAbstractObject;
                }
            }
            #endregion
        }
    }
}
