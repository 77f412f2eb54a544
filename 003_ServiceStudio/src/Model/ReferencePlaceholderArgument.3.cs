using System;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument
        {
            /// <summary>
            /// Type for the metatype of ReferencePlaceholderArgument
            /// </summary>
            public sealed partial class Kind
            {
                #region Properties
            #region Public Properties
                /// <summary>
                /// The name of the widget in the ESM
                /// </summary>
                public override string TagName => "NRWebWidgets.ReferencePlaceholderArgument";

                /// <summary>
                /// The name of the widget that is displayed in the Properties window and Eclipse
                /// </summary>
                public override string DisplayName => "PlaceholderArgument";
                
                /// <summary>
                /// Icon metadata information used to show the TreeView icon for the element.
                /// </summary>
                public override Icon Icon => _icon;
                #endregion
                #endregion

                #region Methods
                /// <summary>
                /// Creates an instance of the Reference object
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Called when a stored model is read. The key comes from the saved data, so
                    // the new object keeps the identity it had when it was saved.
                    return new ReferencePlaceholderArgument(key);
                }
                
                /// <summary>
                /// Creates an instance of the Reference object
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Builds the same type as the loader path, so a merged argument cannot differ
                    // in kind from one read from storage.
                    return new ReferencePlaceholderArgument(key);
                }
                
                /// <summary>
                /// Reference Instantiation.
                /// </summary>
                public override AbstractReferenceNRWebWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceNRWebWidget> parent)
                {
                    // Unlike the key-based paths, this places a new argument directly under a
                    // parent that holds reference web widgets.
                    return new ReferencePlaceholderArgument(parent);
                }
                #endregion
            }
        }
   }
}
