/*
 * Adds the interface-facing members of WebBlock. It exposes Placeholders as a child collection
 * under its CollectionIndex, and presents custom runtime properties, the valid runtime property,
 * the submit action and custom events through IServerWebBlock and ICustomEventsProvider. Private
 * getters hand back the block's own child collections, and the clear helpers null out an event
 * reference that must already be set. A group of predicates tests whether a widget instance or a
 * theme points at this block, so callers can find the objects that share it.
 */
namespace ServiceStudio.Model {
    using System.Linq;
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Undo;
    using BridaNia.Model.Enumerations;
    using BridaNia.RuntimeCommon;
    using static Variables;
    using static Flows;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.ServiceStudio.ShortcutKeys;
    using ServiceStudio.Common;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI;

    public static partial class Nodes {
    // bridania.model.ui web
    #region Interface Implementations: IWebBlock, IWebBlockSignature, IBlock, IBlockSignature, (+6 others)
    #pragma warning disable 1591
    public sealed partial class WebBlock : Nodes.AbstractWebInteractiveContentNode,
            BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature,
            IServerWebBlock, ICustomEventsProvider
    {

        #region Composite Getters and Polymorphic Children getters
        /// <summary>
        /// Only the Placeholders index is resolved here; every other index falls through to the
        /// base class, which owns the remaining collections.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.AbstractObject> GetChildCollectionForGlobalKey(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Placeholders) {
                return Placeholders.Cast<ServiceStudio.Model.AbstractObject>();
            }
            return base.GetChildCollectionForGlobalKey(collectionIndex);
        }
        #endregion
        #region Polymorphic casting
        /// <summary>
        /// Cast changes only the element type; it does not copy the collection. Callers therefore
        /// enumerate the block's live CustomRuntimeProperties.
        /// </summary>
        System.Collections.Generic.IEnumerable<Variables.AbstractCustomRuntimeProperty> IServerWebBlock.CustomRuntimeProperties {
            get {
                return this.CustomRuntimeProperties.Cast<Variables.AbstractCustomRuntimeProperty>();
            }
        }
        Variables.AbstractValidRuntimeProperty IServerWebBlock.ValidRuntimeProperty {
            get {
                return this.ValidRuntimeProperty;
            }
        }
        Flows.OnSubmitAction IServerWebBlock.OnSubmitAction {
            get {
                return this.OnSubmitAction;
            }
        }
        #endregion
        #region Composite methods

        /// <summary>
        /// Returns if the web block has javascript in design time or not.
        /// </summary>
        public bool HasDesigntimeJavascript {
            // Both conditions must hold. A block whose JavaScript is set but whose
            // IncludeRuntimeJavascript is false reports false.
            get { return IncludeRuntimeJavascript && JavaScript != null; }
        }

        /// <summary>
        /// A visible block with no Image is left out of the toolbar, and so is a hidden block that
        /// has an image.
        /// </summary>
        public override bool IsValidForToolbar()
        {
            return IsUserVisible && Image != null;
        }
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.ICustomEvent> ICustomEventsProvider.CustomEvents {
            get {
                return CustomEvents.Cast<ServiceStudio.Model.Interfaces.ICustomEvent>();
            }
        }
        #endregion
        #region Internal Composite Methods
        /// <summary>
        /// The OnRenderJavascript property object stays attached, and only its value is set to
        /// null. When the property is absent, nothing happens.
        /// </summary>
        internal void CleanRenderJavascriptProperties()
        {
            if(OnRenderJavascript != null)
            {
                OnRenderJavascript.SetValue(null);
            }
        }
        #endregion
        #region Private methods for children collection getters

        System.Collections.Generic.IEnumerable<ServiceStudio.Model.AbstractMetadata> metadata() {
            return this.Metadata;
        }

        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.SerializableInputParameter> inputparameters() {
            return this.InputParameters;
        }

        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.LocalVariable> localvariables() {
            return this.LocalVariables;
        }

        /// <summary>
        /// This getter and widgetsInFirstBlockView return the same Widgets collection, so both
        /// views enumerate identical widgets.
        /// </summary>
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> widgetsInTopLevelHtmlView() {
            return this.Widgets;
        }

        System.Collections.Generic.IEnumerable<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> widgetsInFirstBlockView() {
            return this.Widgets;
        }
        #endregion// Children collection getters
        #region Private methods for property setters

        /// <summary>
        /// MustBeSet checks that ValidRuntimeProperty is non-null before it is cleared, so calling
        /// this when it is already null trips the debug check.
        /// </summary>
        void clearValidateClientEvent()
        {
            DebugExtensions.MustBeSet(ValidRuntimeProperty);
            this.ValidRuntimeProperty = null;
        }

        void clearOnSubmitEvent()
        {
            DebugExtensions.MustBeSet(OnSubmitAction);
            this.OnSubmitAction = null;
        }

        void clearRenderCallback()
        {
            DebugExtensions.MustBeSet(OnRenderJavascript);
            this.OnRenderJavascript = null;
        }
        #endregion// Property setters
        #region Private methods for shareable objects
        /// <summary>
        /// These predicates compare the instance's SourceWebBlock with this block using ==, so they
        /// select every instance built from this block.
        /// </summary>
        bool isInstanceOfThisBlock(ServiceStudio.Model.WebWidgets.WebBlockInstance e)
        {
            return e.SourceWebBlock == this;
        }

        bool isEmailInstanceOfThisBlock(ServiceStudio.Model.WebWidgets.EmailWebBlockInstance e)
        {
            return e.SourceWebBlock == this;
        }

        bool isEmailInstanceUsingThisBlock(ServiceStudio.Model.WebWidgets.EmailWebBlockInstance e)
        {
            return e.SourceWebBlock == this;
        }

        /// <summary>
        /// True when this block is the theme's menu block.
        /// </summary>
        bool isMenuBlockOfTheme(Theme  theme)
        {
            return theme.MenuWebBlock == this;
        }

        bool isBlockInstanceUsingThis(ServiceStudio.Model.WebWidgets.WebBlockInstance bi)
        {
            return bi.SourceWebBlock ==this;
        }
    
        bool isInstanceUsingThisBlock(ServiceStudio.Model.WebWidgets.WebBlockInstance bi)
        {
            return bi.SourceWebBlock == this;
        }

        #endregion// Shareable methods
    }
    #pragma warning restore 1591
    #endregion// IWebBlock, IWebBlockSignature, IBlock, IBlockSignature, (+6 others)
    }
}
