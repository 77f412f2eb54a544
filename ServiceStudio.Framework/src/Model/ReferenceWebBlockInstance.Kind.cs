using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceWebBlockInstance
        {
            /// <summary>
            /// The metatype
            /// </summary>
            public sealed partial class Kind
            {
                private static readonly Icon _icon;
                #region Properties

                /// <summary>
                /// The name of the widget in the ESM
                /// </summary>
                public override string TagName => "NRWebWidgets.ReferenceWebBlockInstance";

                /// <summary>
                /// The name of the widget that is displayed in the Eclipse
                /// </summary>
                public override string DisplayName => "Block";
                
                /// <summary>
                /// Icon metadata information used to show the TreeView icon for the element.
                /// </summary>
                public override Icon Icon => _icon;
                #endregion

                #region Methods
                /// <summary>
                /// Creates an instance of the Reference object
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Called when a stored model is read. The saved key is reused so existing
                    // references to this block instance still resolve.
                    return new ReferenceWebBlockInstance(key);
                }
                
                /// <summary>
                /// Creates an instance of the Reference object
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Builds the same type as the loader path, keeping merged and loaded block
                    // instances alike.
                    return new ReferenceWebBlockInstance(key);
                }
                
                /// <summary>
                /// Reference Instantiation.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    // Places a new block instance under a parent that holds top-level reference
                    // widgets.
                    return new ReferenceWebBlockInstance(parent);
                }
                /// <summary>
                /// Indicates when a widget after drag/drop action should have the Ok To Automatically Open In Properties property metadata value
                /// </summary>
                public override bool AutoOpenOnCreateByDrop
                {
                    get
                    {
                        // Dropping a block instance always opens it in the properties view, where
                        // its arguments can be filled in.
                        return true;
                    }
                }
                /// <summary>
                /// Indicates if the Ok To is software unit element <c>BridaNia.Model.UI.UIElement</c>.
                /// </summary>
                public override bool IsSoftwareUnit => true;

                /// <summary>
                /// Indicates if the Ok To uses default property icon element <c>BridaNia.Model.UI.UIElement</c>.
                /// </summary>
                public override bool UsesDefaultPropertyIcon
                {
                    get
                    {
                        // Always true, so the property icon for a block instance comes from the
                        // shared default rather than its own.
                        return true;
                    }
                }

                /// <summary>
                /// Represents the Document 's DocName
                /// </summary>
                public override string DocName => "WebBlockWidget";
                
                /// <summary>
                /// The type of meta class
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.WEBBLOCK;
                #endregion
            }
        }
    }
}
