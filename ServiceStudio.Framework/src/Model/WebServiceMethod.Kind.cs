/*
 * Describes the web service method object kind to the model framework. It supplies fixed tag,
 * display, default and documentation names, a help id, flags and a shared icon. Its factory
 * methods build a WebServiceMethod from an ObjectKey, and it allows such a method only under the
 * web service kind.
 */
namespace ServiceStudio.Model {
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using BridaNia.Internal;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.ServiceStudio.Encryption;

    partial class Flows {

        public sealed partial class WebServiceMethod : AbstractStandaloneActionFlow, 
                ServiceStudio.Model.Interfaces.IInputParametersProvider, 
                ServiceStudio.Model.Interfaces.IReferedByName, 
                ServiceStudio.Model.Interfaces.IObject, 
                ServiceStudio.Undo.ITrackableObject, 
                ServiceStudio.Serialization.ISSSerializable, 
                ServiceStudio.WeakReferences.IObjectWithIdentifier, 
                ServiceStudio.Serialization.IXmlSerializable, 
                ServiceStudio.Commands.ICommandTarget, 
                ServiceStudio.Import.IImportTarget, 
                ServiceStudio.CopyPaste.IPasteTarget, 
                ServiceStudio.DragDrop.IDropTarget, 
                ServiceStudio.DragDrop.IDraggableObject, 
                ServiceStudio.PluginAPI.DragDrop.IDraggableType, 
                ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, 
                BridaNia.Model.IObjectSignature, 
                ServiceStudio.Model.Interfaces.IObjectWithDescription, 
                ServiceStudio.Model.Interfaces.IObjectWithWritableName {
            public sealed partial class Kind : AbstractStandaloneActionFlowKind<Kind> {
                /// <summary>
                /// The field is static, so every Kind instance returns the same Icon object from
                /// the Icon property.
                /// </summary>
                private static readonly Icon _icon;

                public override string TagName {
                    get {
                        return "Flows.WebServiceMethod";
                    }
                }

                public override string DisplayName {
                    get {
                        return "Web Service Method";
                    }
                }

                public override Icon Icon {
                    get {
                        return _icon;
                    }
                }

                /// <summary>
                /// Loading and merging both build the object directly from the key. A change to
                /// construction must be made in both overrides to keep loaded and merged methods
                /// alike.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new WebServiceMethod(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new WebServiceMethod(key);
                }

                /// <summary>
                /// Both conditions must hold, and &amp;&amp; skips the reference check when the
                /// base rule already refuses. The second test uses ReferenceEquals against the
                /// AbstractObjectKind&lt;WebService.Kind&gt;.Instance object, so a kind that is
                /// only equal or derived does not pass. For example, the WebService.Kind instance
                /// as parent gives true when the base accepts it, and any other parent kind gives
                /// false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.BaseIsAllowedInKind(parentKind) && 
                            (ReferenceEquals(parentKind, ServiceStudio.Model.AbstractObjectKind<WebService.Kind>.Instance));
                }

                public override string DefaultName {
                    get {
                        return "WebMethod";
                    }
                }

                public override int HelpId {
                    get {
                        return 11002;
                    }
                }

                /// <summary>
                /// IsSoftwareUnit and DocSummary are both always true for this kind.
                /// </summary>
                public override bool IsSoftwareUnit {
                    get {
                        return true;
                    }
                }

                public override string DocName {
                    get {
                        return "WebServiceMethod";
                    }
                }

                public override bool DocSummary {
                    get {
                        return true;
                    }
                }
            }
        }
    }
}
