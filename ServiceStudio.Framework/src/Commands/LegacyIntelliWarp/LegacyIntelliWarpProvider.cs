/*
 * Connects the eSpace being edited with elements of the shared templates eSpace, using a
 * TemplateReference that each subclass supplies for every LegacyIntelliWarpTemplateItem. Two
 * families of accessors sit on top of that lookup. The Get methods call the Ensure variants, which
 * receive both the current eSpace and the templates eSpace. The TryGet methods call the plain Get
 * variants, which receive only the current eSpace, and most pick out the input parameters that
 * callers need. FixListSortColumn uses the TryGet lookups to rewrite sort-column arguments and
 * order-by expressions under a parent. RefreshReferenceIfNeeded brings one item's existing
 * references in line with their counterparts in the templates eSpace.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
	public abstract partial class LegacyIntelliWarpProvider : ILegacyIntelliWarp
	{
		/// <summary>
		/// The eSpace whose references every accessor reads or ensures. It is set once in the
		/// constructor, and all template lookups are resolved against it.
		/// </summary>
		internal ESpace eSpace;
        public abstract global::ServiceStudio.Model.Flows.AbstractUserAction GetTemplateAction(string name);
        public abstract global::ServiceStudio.Model.Flows.WebFlow GetTemplatesFlow();
        public abstract global::ServiceStudio.Model.Flows.WebScreenAction GetTemplateScreenAction(string name);
        public abstract global::ServiceStudio.Model.Nodes.WebScreen GetTemplateScreen(string name, global::ServiceStudio.Model.Interfaces.ITheme theme);
        public abstract void AddExportToExcel(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode screen, global::ServiceStudio.Model.AbstractObject root, string entityPrettyNamePlural, string entityPrettyNamePluralAllowingInvalidChars);
		protected LegacyIntelliWarpProvider(ESpace eSpace)
		{
			this.eSpace = eSpace;
		}

		/// <summary>
		/// Every Get, TryGet and refresh method goes through this mapping and uses its result
		/// without a null check, so an item that one of them uses must map to a non-null
		/// TemplateReference.
		/// </summary>
		protected abstract TemplateReference GetTemplateReference(LegacyIntelliWarpTemplateItem item);

		public abstract string GetTemplateString(string name, ITheme theme);

		/// <summary>
		/// Asks Runtime.Instance on every call and keeps no copy, so callers always see whatever
		/// templates eSpace the runtime currently holds.
		/// </summary>
		public ESpace GetTemplatesESpace()
		{
			return Runtime.Instance.GetTemplatesESpace();
		}

		/// <summary>
		/// Matches on Name and returns the first hit, or null when the given eSpace has no
		/// reference with that name.
		/// </summary>
		protected Reference GetESpaceReference(ESpace eSpace, string referenceName)
		{
			return eSpace.References.FirstOrDefault(reference => reference.Name == referenceName);
		}

		/// <summary>
		/// Flows are matched on OriginalName rather than Name. A missing reference short-circuits
		/// to null, so callers only need one null check.
		/// </summary>
		protected ReferenceWebFlow GetFlowReference(ESpace eSpace, string referenceName, string flowName)
		{
			Reference reference = GetESpaceReference(eSpace, referenceName);
			if (reference == null)
			{
				return null;
			}
			return reference.ReferenceWebFlows.FirstOrDefault(flow => flow.OriginalName == flowName);
		}

		/// <summary>
		/// Chains the reference and flow lookups. A null at any level (reference, flow or block)
		/// gives null instead of an exception.
		/// </summary>
		protected ReferenceWebBlock GetBlockReference(ESpace eSpace, string referenceName, string flowName, string blockName)
		{
			ReferenceWebFlow flow = GetFlowReference(eSpace, referenceName, flowName);
			if (flow == null)
			{
				return null;
			}
			return flow.ReferenceWebBlocks.FirstOrDefault(block => block.OriginalName == blockName);
		}

		/// <summary>
		/// Two snippets map to fixed template block names, and every other value uses its enum
		/// member name. For example, ExportToExcelInInlineActions looks up "OldStyleExportToExcel".
		/// </summary>
		public virtual WebBlock GetTemplateBlock(LegacyIntelliWarpContentSnippets block, ITheme theme)
		{
			string name = block switch
			{
				LegacyIntelliWarpContentSnippets.ExportToExcelForActionsPlaceholder => "NewStyleExportToExcel",
				LegacyIntelliWarpContentSnippets.ExportToExcelInInlineActions => "OldStyleExportToExcel",
				_ => block.ToString(),
			};
			return GetTemplateBlock(name, theme);
		}

		/// <summary>
		/// Searches only the direct WebBlock children of the templates flow. First throws when no
		/// block has the requested name, so a missing template block fails loudly rather than
		/// returning null.
		/// </summary>
		protected WebBlock GetTemplateBlock(string name, ITheme theme)
		{
			IEnumerable<WebBlock> templateBlocks = GetTemplatesFlow()
				.GetDirectChildrenOfType<WebBlock>();

			// A null theme or a non-mobile theme takes the plain-name path. For a mobile theme,
			// "NewStyleExportToExcel" first tries "NewStyleExportToExcel_Mobile" and falls back to
			// the unsuffixed block when no mobile variant exists.
			if (theme?.Mobile == true)
			{
				return templateBlocks.FirstOrDefault(block => block.Name == name + "_Mobile")
					?? templateBlocks.First(screen => screen.Name == name);
			}

			return templateBlocks.First(block => block.Name == name);
		}

		/// <summary>
		/// The result of EnsureActionReference is discarded, so this is called only for its effect
		/// on eSpace.
		/// </summary>
		public virtual void AddActionReference(LegacyIntelliWarpTemplateItem item)
		{
			TemplateReference reference = GetTemplateReference(item);
			reference.EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		/// <summary>
		/// Get variant: passes both the current and the templates eSpace to EnsureBlockReference.
		/// param stays null when no block comes back, so callers must check the returned block
		/// before using param.
		/// </summary>
		public virtual ReferenceWebBlock GetListSortColumn(out IInputParameter param)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.ListSortColumn);
			param = null;
			ReferenceWebBlock block = reference.EnsureBlockReference(eSpace, GetTemplatesESpace());
			if (block != null)
			{
				param = block.InputParameters.FirstIfSingleOrDefault();
			}
			return block;
		}

		/// <summary>
		/// Returns the objects whose values were replaced. Through the out parameter, it also
		/// returns the block instances whose sort-column argument got no replacement. Only objects
		/// under parent are touched. tryGetReplacement returns the new expression text, or null to
		/// leave an expression as it is.
		/// </summary>
		public IEnumerable<AbstractObject> FixListSortColumn(AbstractObject parent, Func<AbstractExpression, string> tryGetReplacement, out IEnumerable<AbstractObject> unmodifiedObjects)
		{
			List<AbstractObject> modifiedObjects = new List<AbstractObject>();
			var unmodifiedObj = new List<AbstractObject>();
			ReferenceWebBlock sortColumn = TryGetListSortColumn(out IInputParameter listSortColumParam);
			// Uses the TryGet lookup, so an eSpace that has no sort-column reference, or one with
			// a pending name clash, is left untouched: the result is empty and unmodifiedObjects
			// is an empty list.
			if (sortColumn == null || sortColumn.NameClashPending)
			{
				unmodifiedObjects = new List<AbstractObject>();
				return modifiedObjects;
			}
			// Block instance arguments are handled first. Order-by expressions are handled
			// afterwards, and only when the order-by action reference exists without a pending
			// name clash.
			modifiedObjects.AddRange(InnerFixSortListColumn(parent, sortColumn, listSortColumParam, tryGetReplacement, out unmodifiedObjects));
			if (TryGetSortColumnGetOrderByReferers(parent, out IEnumerable<ParsedExpression> referers))
			{
				// The referer query is deferred, so ToArray takes a snapshot before the loop
				// starts writing new values into those expressions.
				foreach (ParsedExpression argParsedForOrderBy in referers.ToArray())
				{
					// Expressions whose direct parent is a DataSetImplicitParameter are skipped
					// and never passed to tryGetReplacement.
					if (argParsedForOrderBy.GetParent() is DataSetImplicitParameter)
					{
						continue;
					}
					var newValue = tryGetReplacement(argParsedForOrderBy);
					if (newValue != null)
					{
						// Writes the replacement string into the property that holds this
						// expression on its parent object.
						argParsedForOrderBy.AssociatedProperty.AsPropertyDescriptor.SetValue(argParsedForOrderBy.GetParent(), newValue);
						// The nearest enclosing AbstractNode is reported as modified. An
						// expression with no such ancestor is still changed but does not appear in
						// the result.
						AbstractNode parentNode = argParsedForOrderBy.FindParent<AbstractNode>();
						if (parentNode != null) modifiedObjects.Add(parentNode);
					}
				}
			}
			unmodifiedObjects = unmodifiedObjects.Concat(unmodifiedObj);
			return modifiedObjects;
		}

		/// <summary>
		/// Finds the instances of the sort-column block under parent, asks tryGetReplacement for a
		/// new value for each sort-column argument, and sets the values that come back. Instances
		/// whose argument value is null are dropped before the callback and appear in neither
		/// output list.
		/// </summary>
		private IEnumerable<AbstractObject> InnerFixSortListColumn(AbstractObject parent, ReferenceWebBlock sortColumn, IInputParameter listSortColumParam, Func<AbstractExpression, string> tryGetReplacement, out IEnumerable<AbstractObject> unmodifiedObjects)
		{
			// Single throws unless exactly one argument of each instance is bound to
			// listSortColumParam. The nested anonymous types only carry the block, the argument
			// and the replacement value through the chain.
			var blockList = sortColumn.ReferersOfType<AbstractWebBlockInstance>()
				.Where(obj => obj.IsChildOf(parent))
				.Select(block => new
				{
					Block = block,
					Arg = block.Arguments.Single(arg => arg.Parameter == listSortColumParam)
				})
				.Where(a => a.Arg.Value != null)
				.Select(a => new { a, argExpr = a.Arg.Value })
				.Select(a => new
				{
					a,
					newValue = tryGetReplacement(a.argExpr)
				})
				.Select(a => new
				{
					Block = a.a.a.Block,
					Arg = a.a.a.Arg,
					NewValue = a.newValue
				});

			// blockList is deferred, so this ToList evaluates it, and calls tryGetReplacement,
			// once. The foreach below evaluates it again, calling the callback a second time for
			// each instance. The split between the two lists relies on the callback giving the
			// same answer both times.
			unmodifiedObjects = blockList.Where(block => block.NewValue == null)
							.Select(block => block.Block)
							.ToList()
							.AsEnumerable();

			List<AbstractObject> modifiedObjects = new List<AbstractObject>();
			// Only arguments with a non-null replacement are set, and each such block instance is
			// added once.
			foreach (var block in blockList.Where(block => block.NewValue != null))
			{
				block.Arg.SetValue(block.NewValue);
				modifiedObjects.Add(block.Block);
			}
			return modifiedObjects;
		}

		/// <summary>
		/// Returns false with an empty sequence when the order-by action reference is missing or
		/// has a pending name clash. Otherwise it returns a deferred filter over the action's
		/// ParsedExpression referers that lie under parent.
		/// </summary>
		private bool TryGetSortColumnGetOrderByReferers(AbstractObject parent, out IEnumerable<ParsedExpression> referers)
		{
			ReferenceAction logic = TryGetListSortColumnGetOrderBy(out IInputParameter defaultOrderParam);
			if (logic == null || logic.NameClashPending)
			{
				referers = System.Linq.Enumerable.Empty<ParsedExpression>();
				return false;
			}

			referers = logic.ReferersOfType<ParsedExpression>().Where(obj => obj.IsChildOf(parent));
			return true;
		}

		/// <summary>
		/// Same pattern as GetListSortColumn, but for the drop-down menu template. param is left
		/// null when no block is returned.
		/// </summary>
		public virtual ReferenceWebBlock GetDropDownMenu(out IInputParameter param)
		{
			param = null;
			ReferenceWebBlock block = GetTemplateReference(LegacyIntelliWarpTemplateItem.DropDownMenu).EnsureBlockReference(eSpace, GetTemplatesESpace());
			if (block != null)
			{
				param = block.InputParameters.FirstIfSingleOrDefault();
			}
			return block;
		}

		/// <summary>
		/// Themes go through EnsureThemeReference. The next method differs only in the template
		/// item it asks for.
		/// </summary>
		public virtual ReferenceTheme GetLondonTheme()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.LondonTheme).EnsureThemeReference(eSpace, GetTemplatesESpace());
		}

		public virtual ReferenceTheme GetLondonFixedTheme()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.LondonFixedTheme).EnsureThemeReference(eSpace, GetTemplatesESpace());
		}

		/// <summary>
		/// defaultOrder is taken from the action's input parameters with Second, not looked up by
		/// name, so it depends on the order of the template action's parameters.
		/// </summary>
		public virtual ReferenceAction GetListSortColumnGetOrderBy(out IInputParameter defaultOrder)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.ListSortColumnGetOrderByAction);
			defaultOrder = null;
			ReferenceAction logic = reference.EnsureActionReference(eSpace, GetTemplatesESpace());
			if (logic != null)
			{
				defaultOrder = logic.InputParameters.Second();
			}
			return logic;
		}

		/// <summary>
		/// The three parameters are looked up by name. Each one stays null on its own if the block
		/// has no parameter with that exact name, even when the block itself is found.
		/// </summary>
		public virtual ReferenceWebBlock GetInputCalendar(out IInputParameter inputWidgetId, out IInputParameter showTime, out IInputParameter flatStyle)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.InputCalendar);
			inputWidgetId = null;
			showTime = null;
			flatStyle = null;
			ReferenceWebBlock block = reference.EnsureBlockReference(eSpace, GetTemplatesESpace());
			if (block != null)
			{
				inputWidgetId = block.InputParameters.FirstOrDefault(param => param.Name == "InputWidgetId");
				showTime = block.InputParameters.FirstOrDefault(param => param.Name == "ShowTime");
				flatStyle = block.InputParameters.FirstOrDefault(param => param.Name == "FlatStyle");
			}
			return block;
		}

		public virtual ReferenceWebBlock GetContainerRound()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.ContainerRound).EnsureBlockReference(eSpace, GetTemplatesESpace());
		}

		public virtual AbstractReferenceAction GetDateTimePrettyFormat()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.DateTimePrettyFormat).EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		public virtual AbstractReferenceAction GetDatePrettyFormat()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.DatePrettyFormat).EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		public virtual AbstractReferenceAction GetRichWidgetsGetApplicationName()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.GetApplicationNameAction).EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		public virtual AbstractReferenceAction GetFeedbackMessage()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.FeedbackMessage).EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		public virtual AbstractReferenceAction GetMenuGetStyle()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.MenuGetStyle).EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		/// <summary>
		/// linkId is chosen only among the mandatory input parameters of the block. GetPopupEditor
		/// below applies the same rule to its own template item.
		/// </summary>
		public virtual ReferenceWebBlock GetPopupInfoBalloon(out IInputParameter linkId)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupInfoBalloon);
			linkId = null;
			ReferenceWebBlock block = reference.EnsureBlockReference(eSpace, GetTemplatesESpace());
			if (block != null)
			{
				linkId = block.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
			}
			return block;
		}

		public virtual ReferenceWebBlock GetPopupEditor(out IInputParameter linkId)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupEditor);
			linkId = null;
			ReferenceWebBlock block = reference.EnsureBlockReference(eSpace, GetTemplatesESpace());
			if (block != null)
			{
				linkId = block.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
			}
			return block;
		}

		/// <summary>
		/// Returns the block only when both the block and the identifier action are available. If
		/// the action is missing, the result is null even though inputWidgetId may already have
		/// been set by the single-out overload.
		/// </summary>
		public virtual ReferenceWebBlock GetAutoComplete(out IInputParameter inputWidgetId, out AbstractReferenceAction getIdentifier)
		{
			ReferenceWebBlock block = GetAutoComplete(out inputWidgetId);
			if (block == null)
			{
				getIdentifier = null;
				return null;
			}
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.AutoCompleteGetIdentifier);
			getIdentifier = reference.EnsureActionReference(eSpace, GetTemplatesESpace());
			if (getIdentifier == null)
			{
				return null;
			}
			return block;
		}

		/// <summary>
		/// Unlike the other block accessors, this sets inputWidgetId on each branch itself rather
		/// than clearing it up front.
		/// </summary>
		public virtual ReferenceWebBlock GetAutoComplete(out IInputParameter inputWidgetId)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.AutoComplete);
			ReferenceWebBlock block = reference.EnsureBlockReference(eSpace, GetTemplatesESpace());
			if (block == null)
			{
				inputWidgetId = null;
				return null;
			}

			inputWidgetId = block.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
			return block;
		}

		public virtual ReferenceWebScreen GetPopupUpload()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupUpload).EnsureScreenReference(eSpace, GetTemplatesESpace());
		}

		public virtual AbstractReferenceAction GetPopupUploadGetFile()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupUploadGetFile).EnsureActionReference(eSpace, GetTemplatesESpace());
		}

		public virtual ReferenceWebBlock GetRecentItems()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.RecentItems).EnsureBlockReference(eSpace, GetTemplatesESpace());
		}

		public virtual ReferenceStructure GetBooleanStructure()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.BooleanStructure).EnsureStructureReference(eSpace, GetTemplatesESpace());
		}

		/// <summary>
		/// TryGet variant: reads the reference from the current eSpace only. A missing reference
		/// therefore just yields null with param null. FixListSortColumn relies on this to do
		/// nothing in eSpaces that lack the element.
		/// </summary>
		public virtual ReferenceWebBlock TryGetListSortColumn(out IInputParameter param)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.ListSortColumn);
			param = null;
			ReferenceWebBlock block = reference.GetBlockReference(eSpace);
			if (block != null)
			{
				param = block.InputParameters.FirstIfSingleOrDefault();
			}
			return block;
		}

		public virtual ReferenceWebBlock TryGetDropDownMenu(out IInputParameter param)
		{
			param = null;
			ReferenceWebBlock block = GetTemplateReference(LegacyIntelliWarpTemplateItem.DropDownMenu).GetBlockReference(eSpace);
			if (block != null)
			{
				param = block.InputParameters.FirstIfSingleOrDefault();
			}
			return block;
		}

		/// <summary>
		/// Walks from the drop-down menu block to a nested container and returns null whenever a
		/// step is missing or has the wrong type.
		/// </summary>
		public virtual ReferenceContainer TryGetDropDownMenu_TopMenuContainer()
		{
			IInputParameter inputParameter;
			ReferenceWebBlock referenceBlock = TryGetDropDownMenu(out inputParameter);
			if (referenceBlock == null)
			{
				return null;
			}

			// SingleOrDefault yields null when the block has no reference widgets but throws when
			// it has more than one. The as cast turns a widget that is not a container into null.
			ReferenceContainer referenceContainer = referenceBlock.ReferenceWidgets.SingleOrDefault() as ReferenceContainer;
			if (referenceContainer == null)
			{
				return null;
			}

			// Takes the first child widget of that container, and only if it is itself a
			// ReferenceContainer.
			return referenceContainer.ChildWidgets.FirstOrDefault() as ReferenceContainer;
		}

		/// <summary>
		/// The current-eSpace-only counterpart of GetListSortColumnGetOrderBy. defaultOrder is
		/// chosen by position in the same way.
		/// </summary>
		public virtual ReferenceAction TryGetListSortColumnGetOrderBy(out IInputParameter defaultOrder)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.ListSortColumnGetOrderByAction);
			defaultOrder = null;
			ReferenceAction logic = reference.GetActionReference(eSpace);
			if (logic != null)
			{
				defaultOrder = logic.InputParameters.Second();
			}
			return logic;
		}

		public virtual ReferenceWebBlock TryGetInputCalendar(out IInputParameter inputWidgetId, out IInputParameter showTime, out IInputParameter flatStyle)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.InputCalendar);
			inputWidgetId = null;
			showTime = null;
			flatStyle = null;
			ReferenceWebBlock block = reference.GetBlockReference(eSpace);
			if (block != null)
			{
				inputWidgetId = block.InputParameters.FirstOrDefault(param => param.Name == "InputWidgetId");
				showTime = block.InputParameters.FirstOrDefault(param => param.Name == "ShowTime");
				flatStyle = block.InputParameters.FirstOrDefault(param => param.Name == "FlatStyle");
			}
			return block;
		}

		public virtual ReferenceWebBlock TryGetContainerRound()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.ContainerRound).GetBlockReference(eSpace);
		}

		public virtual AbstractReferenceAction TryGetDateTimePrettyFormat()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.DateTimePrettyFormat).GetActionReference(eSpace);
		}

		public virtual AbstractReferenceAction TryGetDatePrettyFormat()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.DatePrettyFormat).GetActionReference(eSpace);
		}

		public virtual AbstractReferenceAction TryGetRichWidgetsGetApplicationName()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.GetApplicationNameAction).GetActionReference(eSpace);
		}

		public virtual AbstractReferenceAction TryGetFeedbackMessage()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.FeedbackMessage).GetActionReference(eSpace);
		}

		public virtual AbstractReferenceAction TryGetMenuGetStyle()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.MenuGetStyle).GetActionReference(eSpace);
		}

		public virtual ReferenceWebBlock TryGetPopupInfoBalloon(out IInputParameter linkId)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupInfoBalloon);
			linkId = null;
			ReferenceWebBlock block = reference.GetBlockReference(eSpace);
			if (block != null)
			{
				linkId = block.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
			}
			return block;
		}

		public virtual ReferenceWebBlock TryGetPopupEditor(out IInputParameter linkId)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupEditor);
			linkId = null;
			ReferenceWebBlock block = reference.GetBlockReference(eSpace);
			if (block != null)
			{
				linkId = block.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
			}
			return block;
		}

		/// <summary>
		/// Mirrors the Get overload: it returns null unless both the block and the identifier
		/// action are found in the current eSpace.
		/// </summary>
		public virtual ReferenceWebBlock TryGetAutoComplete(out IInputParameter inputWidgetId, out AbstractReferenceAction getIdentifier)
		{
			ReferenceWebBlock block = TryGetAutoComplete(out inputWidgetId);
			if (block == null)
			{
				getIdentifier = null;
				return null;
			}
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.AutoCompleteGetIdentifier);
			getIdentifier = reference.GetActionReference(eSpace);
			if (getIdentifier == null)
			{
				return null;
			}
			return block;
		}

		public virtual ReferenceWebBlock TryGetAutoComplete(out IInputParameter inputWidgetId)
		{
			TemplateReference reference = GetTemplateReference(LegacyIntelliWarpTemplateItem.AutoComplete);
			ReferenceWebBlock block = reference.GetBlockReference(eSpace);
			if (block == null)
			{
				inputWidgetId = null;
				return null;
			}

			inputWidgetId = block.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault();
			return block;
		}

		public virtual ReferenceWebScreen TryGetPopupUpload()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupUpload).GetScreenReference(eSpace);
		}

		public virtual AbstractReferenceAction TryGetPopupUploadGetFile()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.PopupUploadGetFile).GetActionReference(eSpace);
		}

		public virtual ReferenceWebBlock TryGetRecentItems()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.RecentItems).GetBlockReference(eSpace);
		}

		public virtual ReferenceStructure TryGetBooleanStructure()
		{
			return GetTemplateReference(LegacyIntelliWarpTemplateItem.BooleanStructure).GetStructureReference(eSpace);
		}

		/// <summary>
		/// For one template item, each kind of element the TemplateReference names (block, action,
		/// screen, structure, theme) is refreshed from the templates eSpace. This happens only when
		/// the current eSpace already holds that reference.
		/// </summary>
		public virtual void RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem intelliWarpItem)
		{
			// When the current eSpace is itself the templates eSpace, its references would be
			// compared with itself, so nothing is done.
			if (eSpace.Key == Constants.TemplatesESpaceKey)
			{
				return;
			}

			TemplateReference reference = GetTemplateReference(intelliWarpItem);

			// A null name means the item has no element of this kind. An item can name several
			// kinds, and each one is handled independently.
			if (reference.BlockName != null)
			{
				ReferenceWebBlock refBlock = reference.GetBlockReference(eSpace);
				if (refBlock != null)
				{
					ReferenceWebBlock otherRef = reference.GetBlockReference(GetTemplatesESpace());
					// Blocks pass the negation of their own Hidden flag as the last argument. The
					// other kinds below always pass true.
					refBlock.RefreshReference(otherRef, false, !refBlock.Hidden);
				}
			}
			if (reference.ActionName != null)
			{
				ReferenceAction refAction = reference.GetActionReference(eSpace);
				if (refAction != null)
				{
					ReferenceAction otherRef = reference.GetActionReference(GetTemplatesESpace());
					// The counterpart is looked up in the templates eSpace by the same
					// TemplateReference and may be null. RefreshReference receives it as is,
					// without a null check here.
					refAction.RefreshReference(otherRef, false, true);
				}
			}
			if (reference.ScreenName != null)
			{
				ReferenceWebScreen refScreen = reference.GetScreenReference(eSpace);
				if (refScreen != null)
				{
					ReferenceWebScreen otherRef = reference.GetScreenReference(GetTemplatesESpace());
					refScreen.RefreshReference(otherRef, false, true);
				}
			}
			if (reference.StructureName != null)
			{
				ReferenceStructure refStructure = reference.GetStructureReference(eSpace);
				if (refStructure != null)
				{
					ReferenceStructure otherRef = reference.GetStructureReference(GetTemplatesESpace());
					refStructure.RefreshReference(otherRef, false, true);
				}
			}
			if (reference.ThemeName != null)
			{
				ReferenceTheme refTheme = reference.GetThemeReference(eSpace);
				if (refTheme != null)
				{
					ReferenceTheme otherRef = reference.GetThemeReference(GetTemplatesESpace());
					refTheme.RefreshReference(otherRef, false, true);
				}
			}
		}
	}
}
