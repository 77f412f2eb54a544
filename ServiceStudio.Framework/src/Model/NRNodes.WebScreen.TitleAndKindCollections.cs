using System.Collections.Generic;

using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;

using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
		/// <summary>
		/// This element contains the properties needed to create a
		/// web screen element.
		/// </summary>
		public sealed partial class WebScreen : AbstractWebInteractiveContentNode,
			// moved from the base list in Screen.cs: widget contracts whose members (Owner, AsAbstractWidget, MoveBefore, ...) no WebScreen part holds
			global::ServiceStudio.Model.Interfaces.IWidget, global::ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput
		{
			#region SubType :: Kind
			/// <summary>
			/// Describes a web screen node kind, merging members inherited from the node, content,
			/// web content and interactive content bases with the screen's own.
			/// </summary>
			public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<WebScreen.Kind>
			{
				/// <summary>
				/// Child collections run from the most general base kind to the most specific,
				/// ending with the screen's own permissions.
				/// </summary>
				public override IEnumerable<CollectionMetadata> GetCollections()
				{
					// Links is the only collection taken from the generic node base.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return NRNodes.AbstractContentNode.LocalVariablesCollectionMetadata;
					yield return NRNodes.AbstractContentNode.MetadataCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
					yield return NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata;
					// The four lifecycle event collections are listed together in initialize,
					// ready, render, destroy order.
					yield return NRNodes.AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
					// Each child in this collection is described by the WebScreenDataSet kind
					// below.
					yield return NRNodes.AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
					yield return NRNodes.AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
					yield return NRNodes.WebScreen.PermissionsCollectionMetadata;
				}
			}
			#endregion

			// moved from Screen.cs: title helpers of another design (AbstractExpression.Description and
			// GetFormattedDescription, ExpressionContext, AssociatedProperty.AsLocalVariable are declared nowhere); nothing calls them
        /// <summary>
        /// Returns the alternative title for the screen (without HTM tags)
        /// or the Title, if there isn't an AlternativeTitle.
        /// </summary>
        /// <returns></returns>
        [global::JetBrains.Annotations.PublicAPI]
        public string GetTitleWithoutHTML() {
            // The expression's Description is preferred; the raw Title is returned only when there
            // is no title expression or its description is null.
            return TitleExpression? .Description ?? Title;
        }

        public string GetTitle() {
            var titleExpression = TitleExpression;
            
            if (titleExpression != null) {
                // The label shows the variable's name when the associated property is a local
                // variable, and otherwise the property's own name.
                global::ServiceStudio.Model.Variables.LocalVariable titleExpressionVar = titleExpression.AssociatedProperty.AsLocalVariable;
                string titleExpressionVarName = titleExpressionVar == null
                                                    ? titleExpression.AssociatedProperty.Name
                                                    : titleExpressionVar.Name;
                // A dynamic title is shown by filling the localized when-clause template with the
                // variable name and the expression formatted as a variable assignment. A static
                // title is returned unchanged.
                return string.Format(Resources.TitleExprWhenClause, titleExpressionVarName, titleExpression.GetFormattedDescription(ExpressionContext.new_VariableAssignment(true)));
            }
            else {
                return Title;
            }
        }
		}

		/// <summary>
		/// This element contains the properties required for a web screen
		/// data set.
		/// </summary>
		public sealed partial class WebScreenDataSet : Nodes.AbstractDataSet
		{
			#region SubType :: Kind
			/// <summary>
			/// Describes a data set fetched for a web screen; its settings live in child
			/// collections rather than simple properties.
			/// </summary>
			public sealed partial class Kind : Nodes.AbstractDataSetKind<WebScreenDataSet.Kind>
			{

				/// <summary>
				/// Yields an empty sequence, so callers get no properties rather than null and this
				/// kind has nothing to show as editable properties.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> GetProperties()
				{
					yield break;
				}
			}
			#endregion
		}
	}
}
