/*
 * Upgrade steps that rewrite a module's model in place, nested in the module's upgrader classes.
 * Most methods take the module, walk its references, widgets, expressions or themes, and change
 * them: wrapping record literal expressions in conversion calls, pruning zone entities from the
 * service-center reference, turning a referenced client action into a local client function,
 * moving log entity references, and folding widget layout settings into custom style. They keep no
 * fields of their own and share no state beyond the model. The two widget methods work as a pair,
 * with UpgradeWidgetLayoutProperties calling UpgradeWidgetsMarginTopAuto first.
 * EspaceHasSmsElements only reads the model.
 */
#region

using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.Nodes;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Framework.Model;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ServiceStudio.Model;

public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
{
	private static partial class Upgrader
	{
		private static partial class ESpaceUpgrader11x
		{
			/// <summary>
			/// Walks the module and every descendant. Each parsed expression whose parent is a
			/// record literal field is checked, and the field's text is wrapped in a conversion
			/// function picked by the attribute's declared type.
			/// </summary>
			private static void UpdateRecordLiteralFieldsExpressions(ESpace eSpace)
			{
				eSpace.DoForSelfAndAllChildren((AbstractObject child) =>
				{
					if (child is ParsedExpression @this && @this.GetParent() is RecordLiteralField recordLiteralField)
					{
						// The cache is cleared first so Verify recomputes messages against the
						// current expression instead of returning cached results.
						recordLiteralField.InvalidateSelfVerifyCache();
						// Both conditions must hold: a type-mismatch message and a target whose
						// scope type is an entity reference. A null Attribute makes the second
						// test false.
						if (recordLiteralField.Verify().Where((VerifyMessage m) => m.MessageId == VerifyMessageId.ExpressionInvalidExpressionType).Any() && recordLiteralField.Attribute?.TypeForScope is IEntityReferenceType)
						{
							AbstractType attributeType = recordLiteralField.Attribute.AttributeType;
							// Example: text "5" on an Integer attribute becomes
							// "IntegerToIdentifier(5)". Attribute types other than these three
							// leave the field unchanged.
							if (attributeType is Integer)
							{
								recordLiteralField.SetValue("IntegerToIdentifier(" + @this.GetText() + ")");
							}
							else if (attributeType is global::ServiceStudio.Model.BasicTypes.LongInteger)
							{
								recordLiteralField.SetValue("LongIntegerToIdentifier(" + @this.GetText() + ")");
							}
							else if (attributeType is Text)
							{
								recordLiteralField.SetValue("TextToIdentifier(" + @this.GetText() + ")");
							}
						}
					}
				});
			}

			/// <summary>
			/// Deletes the ZoneId attribute and the Zone and ZoneServer entities from the
			/// service-center reference when nothing still uses them.
			/// </summary>
			private static void RemoveUnusedReferencesToZones(ESpace eSpace)
			{
				// The service-center module itself keeps these elements.
				if (eSpace.IsServiceCenter)
				{
					return;
				}
				// SingleOrDefault throws if more than one service-center reference exists, and
				// returns null when there is none.
				Reference reference = eSpace.References.SingleOrDefault((Reference @ref) => @ref.IsServiceCenterReference);
				if (reference == null)
				{
					return;
				}
				ReferenceEntity referenceEntity = reference.ReferenceEntities.SingleOrDefault((ReferenceEntity @ref) => @ref.OriginalKey == FixedKeys.Espace);
				// If any referer of the Espace entity is an advanced query or lies inside one, the
				// whole step is skipped.
				if (referenceEntity != null && !referenceEntity.Referers.Any((AbstractObject @ref) => @ref is global::ServiceStudio.Model.Nodes.AdvancedQuery || @ref.IsInside<global::ServiceStudio.Model.Nodes.AdvancedQuery>()))
				{
					ReferenceEntityAttribute zoneId = referenceEntity.Attributes.SingleOrDefault((ReferenceEntityAttribute attr) => attr.OriginalKey == FixedKeys.ZoneId);
					// ZoneId counts as unused when it is absent, or when every referer either
					// fails IsBeingUsed or is an index attribute pointing back at ZoneId. Index
					// entries alone do not keep it.
					if (zoneId == null || !zoneId.Referers.Any((AbstractObject x) => zoneId.IsBeingUsed(x, zoneId) && !(x is ReferenceEntityIndexAttribute referenceEntityIndexAttribute && referenceEntityIndexAttribute.Attribute == zoneId)))
					{
						zoneId?.Delete();
						ObjectKey[] allDeprecatedEntityKeys = new ObjectKey[2]
						{
							FixedKeys.Zone,
							FixedKeys.ZoneServer
						};
						// Ordered as in the key array, Zone first and ZoneServer second.
						// RemoveLast then takes ZoneServer first.
						List<ReferenceEntity> list = (from ent in reference.ReferenceEntities
							where allDeprecatedEntityKeys.Contains(ent.OriginalKey)
							orderby Array.IndexOf(allDeprecatedEntityKeys, ent.OriginalKey)
							select ent).ToList();
						bool flag = false;
						while (list.Any())
						{
							ReferenceEntity referenceEntity2 = list.RemoveLast();
							// An entity with more than one referer stops the loop, so Zone is
							// deleted only after ZoneServer was. Example: if ZoneServer has two
							// referers, neither entity is removed.
							if (referenceEntity2.Referers.Count() > 1)
							{
								break;
							}
							flag = true;
							referenceEntity2.Delete();
						}
						// Signature regeneration and the referer rebuild happen only when
						// something was actually deleted.
						if (zoneId != null || flag)
						{
							eSpace.oml.SetNeedsSignatureRegeneration();
							eSpace.RebuildReferers();
						}
					}
				}
			}

			/// <summary>
			/// Replaces the service-center client action ScreenReachedFromHistory with a local
			/// client function of the same name that gets its value from JavaScript.
			/// </summary>
			private static void RemoveUsagesFromScreenReachedFromHistory(ESpace eSpace)
			{
				// Applies only to new-runtime modules that are not the service center.
				if (!eSpace.IsNewRuntime || eSpace.IsServiceCenter)
				{
					return;
				}
				ReferenceClientAction referenceClientAction = eSpace.ServiceCenterReference.ReferenceClientActions.Where((ReferenceClientAction rca) => rca.OriginalKey == FixedKeys.ClientSide_ScreenReachedFromHistory).FirstIfSingleOrDefault();
				if (referenceClientAction == null)
				{
					return;
				}
				// A reference with no users is simply deleted, and no replacement is built.
				if (!referenceClientAction.HasReferers)
				{
					referenceClientAction.Delete();
					return;
				}
				string name = "ScreenReachedFromHistory";
				// The new function has a Boolean output ReachedFromHistory. A JavaScript node sets
				// its own output from the navigation module's navigatedFromHistory(), and an
				// Assign copies that output into the function's output.
				global::ServiceStudio.Model.NRFlows.ClientActionFlow clientActionFlow = new global::ServiceStudio.Model.NRFlows.ClientActionFlow(eSpace, name);
				clientActionFlow.IsFunction = true;
				clientActionFlow.CreateStandardNodes();
				global::ServiceStudio.Model.Variables.GenericOutputParameter genericOutputParameter = new global::ServiceStudio.Model.Variables.GenericOutputParameter(clientActionFlow, "ReachedFromHistory");
				genericOutputParameter.Type = global::ServiceStudio.Model.BasicTypes.GetBooleanType(eSpace);
				global::ServiceStudio.Model.NRNodes.JavascriptNode javascriptNode = new global::ServiceStudio.Model.NRNodes.JavascriptNode(clientActionFlow, "NavigatedFromHistory");
				global::ServiceStudio.Model.Variables.JSOutputParameter jSOutputParameter = new global::ServiceStudio.Model.Variables.JSOutputParameter(javascriptNode, "result");
				jSOutputParameter.Type = global::ServiceStudio.Model.BasicTypes.GetBooleanType(eSpace);
				javascriptNode.SetJavascriptSource("$parameters." + jSOutputParameter.Name + "= $public." + JsInternalModules.Navigation.ToString() + ".navigatedFromHistory();");
				global::ServiceStudio.Model.Nodes.Assign assign = new global::ServiceStudio.Model.Nodes.Assign(clientActionFlow);
				Assignment assignment = new Assignment(assign);
				assignment.SetVariable(genericOutputParameter.Name);
				assignment.SetValue(javascriptNode.Name + "." + jSOutputParameter.Name);
				// Takes the node that Start's only link points to. Inserting the JavaScript node
				// into its incoming link, and then the Assign into the new incoming link, yields
				// Start, JavaScript, Assign, target.
				AbstractNode targetNode = clientActionFlow.Nodes.OfType<Start>().Single().Links.Single().TargetNode;
				FlowArrange.PlaceNodeInLink(targetNode.InLinks.Single(), javascriptNode, false);
				FlowArrange.PlaceNodeInLink(targetNode.InLinks.Single(), assign, false);
				// Users are redirected to the new flow before the reference is deleted, so no
				// usage is left dangling.
				referenceClientAction.ReplaceAllReferences(clientActionFlow);
				referenceClientAction.Delete();
				// The name is applied only after the same-named reference has been deleted.
				clientActionFlow.SetName(name);
			}

			/// <summary>
			/// For new-runtime modules, sets every web service to mutual TLS authentication,
			/// whatever its previous setting was.
			/// </summary>
			private static void ForceIntegrationsSecurityOnMobile(ESpace eSpace)
			{
				if (!eSpace.IsNewRuntime)
				{
					return;
				}
				foreach (WebService webService in eSpace.WebServices)
				{
					webService.HTTPSecurity = HTTPSecurityWithCertificates.MutualAuthenticationTLS;
				}
			}

			/// <summary>
			/// Null and non-web style sheets, and web style sheets with no CSS source, are left
			/// alone. Every occurrence of the old comment text is replaced.
			/// </summary>
			private static void ReplaceGeneratedRulesComment(AbstractStyleSheet styleSheet)
			{
				if (styleSheet != null && styleSheet is WebStyleSheet { CssSource: not null } webStyleSheet)
				{
					string text = webStyleSheet.CssSource.GetText().Replace(GeneratedRulesComment, NewGeneratedRulesComment);
					webStyleSheet.SetCssSource(text);
				}
			}

			/// <summary>
			/// Swaps service-center entities for removed system log tables with the matching
			/// entities of the PlatformLogData reference, cloning them from the templates module
			/// when they are missing.
			/// </summary>
			private static void ReplaceLogEntitiesUsages(ESpace eSpace)
			{
				eSpace.ListTypes.ToArray();
				// Yields null when there is no service-center reference. IsNullOrEmpty covers both
				// null and an empty match.
				ReferenceEntity[] array = eSpace.References.FirstOrDefault((Reference @ref) => @ref.Key.Equals(FixedKeys.ServiceCenterReference))?.ReferenceEntities.Where((ReferenceEntity ent) => FixedKeys.OldRemovedSystemLogTables.Contains(ent.OriginalKey)).ToArray();
				if (array.IsNullOrEmpty())
				{
					return;
				}
				Reference reference = eSpace.GetIntelliWarpProvider().GetTemplatesESpace().References.FirstOrDefault((Reference @ref) => @ref.ReferenceKey.Equals(FixedKeys.PlatformLogData));
				// The template reference must exist, because every replacement entity is taken
				// from it.
				DebugExtensions.MustBeSet(reference, "Unable to find PlatformLogs extension reference template.");
				ReferenceEntity[] array2 = array;
				foreach (ReferenceEntity referenceEntity in array2)
				{
					// The indexer throws if an old key has no mapping in logEntitiesMap.
					ObjectKey newEntKey = logEntitiesMap[referenceEntity.OriginalKey];
					ReferenceEntity referenceEntity2 = (from @ref in eSpace.References
						where @ref.ReferenceKey.Equals(FixedKeys.PlatformLogData)
						select @ref).Select((Reference @ref) => @ref.ReferenceEntities.FirstOrDefault((ReferenceEntity entRef) => entRef.OriginalKey == newEntKey)).FirstOrDefault();
					ReferenceEntity referenceEntity3 = reference.ReferenceEntities.FirstOrDefault((ReferenceEntity entRef) => entRef.OriginalKey == newEntKey);
					// With this feature on, a missing entity is cloned and only takes Hidden =
					// true from the old one, so it never becomes visible here. With it off, a
					// clone copies Hidden, and an existing hidden entity replacing a visible one
					// is unhidden and refreshed from the template.
					if (FeaturesProvider.Values.Model_CreateTopLevelReferenceElement_CreatesHiddenReferences)
					{
						if (referenceEntity2 == null)
						{
							referenceEntity2 = referenceEntity3.CloneToAnotherESpace(eSpace);
						}
						if (referenceEntity.Hidden)
						{
							referenceEntity2.Hidden = true;
						}
					}
					else if (referenceEntity2 == null)
					{
						referenceEntity2 = referenceEntity3.CloneToAnotherESpace(eSpace);
						if (referenceEntity.Hidden)
						{
							referenceEntity2.Hidden = true;
						}
					}
					else if (referenceEntity2.Hidden && !referenceEntity.Hidden)
					{
						referenceEntity2.Hidden = false;
						referenceEntity2.RefreshReference(referenceEntity3, true, true);
					}
					// The name is read before the delete so the replacement takes over the old
					// entity's name.
					string name = referenceEntity.Name;
					referenceEntity.Delete();
					referenceEntity2.SetName(name);
				}
			}

			/// <summary>
			/// Handles a MarginTop of "Auto" by looking at the raw EffectiveMarginTop. "Auto_0"
			/// just clears the margin. "Auto_Gutter" adds the class OSAutoMarginTop and then clears
			/// it. Any other raw value leaves the widget unchanged.
			/// </summary>
			private static void UpgradeWidgetsMarginTopAuto(IGridChildWidget widget)
			{
				if (StringUtils.EqualsIgnoreCase(widget.MarginTop, "Auto"))
				{
					string rawProperty = widget.AsAbstractWidget.GetRawProperty("EffectiveMarginTop");
					if (rawProperty == "Auto_0")
					{
						widget.MarginTop = null;
						return;
					}
					if (rawProperty != "Auto_Gutter")
					{
						return;
					}
					if (widget.AsAbstractWidget is IWidgetWithFormatting widgetWithFormatting)
					{
						string text = widgetWithFormatting.Style?.GetText();
						// Style is an expression. An empty style becomes "OSAutoMarginTop" in
						// quotes, and a style of "a" in quotes becomes that plus "
						// OSAutoMarginTop" in quotes. The leading space keeps the class names
						// apart once the strings are concatenated.
						text = text.IsEmpty() ? StringUtils.SurroundedInQuotes("OSAutoMarginTop") : (text + " + " + StringUtils.SurroundedInQuotes(" OSAutoMarginTop"));
						widgetWithFormatting.SetStyle(text);
					}
					else if (widget.AsAbstractWidget is ILegacyWidgetWithFormatting legacyWidgetWithFormatting)
					{
						// Legacy style is plain text: "a" becomes "a OSAutoMarginTop", and an
						// empty style becomes "OSAutoMarginTop".
						legacyWidgetWithFormatting.Style = (legacyWidgetWithFormatting.Style.IsEmpty() ? "" : (legacyWidgetWithFormatting.Style + " ")) + "OSAutoMarginTop";
					}
					// The class is also appended to an existing "class" extended property, using
					// the same expression form. No property is created when none exists.
					if (widget is IObjectWithExtendedProperties objectWithExtendedProperties)
					{
						AbstractExtendedProperty abstractExtendedProperty = objectWithExtendedProperties.ExtendedProperties.FirstOrDefault((AbstractExtendedProperty extendedProp) => extendedProp.AttributeName.EqualsIgnoreCase("class"));
						if (abstractExtendedProperty != null)
						{
							string text2 = abstractExtendedProperty.Value?.GetText();
							text2 = text2.IsEmpty() ? StringUtils.SurroundedInQuotes("OSAutoMarginTop") : (text2 + " + " + StringUtils.SurroundedInQuotes(" OSAutoMarginTop"));
							abstractExtendedProperty.SetValue(text2);
						}
					}
					widget.MarginTop = null;
				}
			}

			/// <summary>
			/// Moves grid margin-top and height settings into CSS declarations placed before the
			/// widget's custom style, then clears the moved settings.
			/// </summary>
			private static void UpgradeWidgetLayoutProperties(AbstractWidget widget, bool needsClearCustomStyles)
			{
				List<string> upgradedProperties = new List<string>();
				void AddCssProperty(CssProperty property, string value)
				{
					// Numeric values get a px suffix, so "10" becomes "10px". Values such as
					// "auto" pass through unchanged.
					value = ((!float.TryParse(value, out var _)) ? value : (value + "px"));
					upgradedProperties.Add(property.ToHtml() + ": " + value);
				}
				// Clearing the custom style first means only the migrated declarations remain.
				if (needsClearCustomStyles)
				{
					widget.CustomStyle = null;
				}
				if (widget is IGridChildWidget gridChildWidget && Dimension.MarginTop.IsSetIn(gridChildWidget.SupportedGridDimensions))
				{
					// The Auto conversion runs first, so a margin it clears produces no
					// declaration.
					UpgradeWidgetsMarginTopAuto(gridChildWidget);
					if (!gridChildWidget.MarginTop.IsEmpty())
					{
						AddCssProperty(CssProperty.MarginTop, gridChildWidget.MarginTop);
						gridChildWidget.MarginTop = null;
					}
				}
				if (widget is IGridChildWidgetWithHeight gridChildWidgetWithHeight && !gridChildWidgetWithHeight.Height.IsEmpty())
				{
					// Both placeholder types and web containers get min-height, and every other
					// widget gets height.
					CssProperty cssProperty = ((!(widget is global::ServiceStudio.Model.WebWidgets.Placeholder) && !(widget is global::ServiceStudio.Model.NRWebWidgets.Placeholder) && !(widget is global::ServiceStudio.Model.WebWidgets.AbstractContainer)) ? CssProperty.Height : CssProperty.MinHeight);
					AddCssProperty(cssProperty, gridChildWidgetWithHeight.Height);
					gridChildWidgetWithHeight.Height = null;
				}
				if (!widget.CustomStyle.IsEmpty())
				{
					upgradedProperties.Add(widget.CustomStyle);
				}
				if (upgradedProperties.Count > 0)
				{
					// The migrated declarations come before any existing custom style. All parts
					// are joined with ";" and end with ";". The style is left untouched when there
					// is nothing to add.
					widget.CustomStyle = upgradedProperties.StrCat(";", true) + ";";
				}
				widget.InvalidateSelfVerifyCache();
			}

			/// <summary>
			/// Does nothing when no upgrade information is given. Otherwise it flags each
			/// mobile-segment reference that the information reports as a mobile plugin for this
			/// module and its pending application.
			/// </summary>
			private static void SetIsMobilePluginProperty(ESpace eSpace, IInformationForESpaceUpgrade informationForUpgrader)
			{
				if (informationForUpgrader != null)
				{
					eSpace.References.Where((Reference r) => r.EspaceType == SegmentationKind.Mobile).Where((Reference r) => informationForUpgrader.IsMobilePlugin(r.ReferenceKey, eSpace.Key, eSpace.PendingApplicationKey)).Apply(delegate(Reference r)
					{
						r.IsMobilePlugin = true;
					});
				}
			}

			/// <summary>
			/// Returns true when any node is a QueueSMS, QueueBulkSMS or QueueInteractiveSMS. The
			/// union is used only to test for emptiness.
			/// </summary>
			private static bool EspaceHasSmsElements(ESpace eSpace)
			{
				IEnumerable<AbstractNode> allChildrenOfType = eSpace.GetAllChildrenOfType<AbstractNode>();
				return !(from x in allChildrenOfType.OfType<global::ServiceStudio.Model.Nodes.QueueSMS>()
					select (AbstractNode)x).Union(from x in allChildrenOfType.OfType<global::ServiceStudio.Model.Nodes.QueueBulkSMS>()
					select (AbstractNode)x).Union(from x in allChildrenOfType.OfType<global::ServiceStudio.Model.Nodes.QueueInteractiveSMS>()
					select (AbstractNode)x).IsEmpty();
			}

			/// <summary>
			/// Clears verify caches so messages about restricted entities are recomputed.
			/// Identifier-typed attributes and combo boxes sourced from a restricted entity are
			/// cleared for themselves only. Aggregates and SQL queries that use a restricted entity
			/// are cleared together with their children.
			/// </summary>
			private static void RecalculateRestrictedEntitiesVerifyMessages(ESpace eSpace)
			{
				(from ent in eSpace.GetAllChildrenOfType<AbstractEntity>()
					from entAttr in ent.EntityAttributes
					where entAttr.Type is EntityIdentifierType
					select entAttr).Apply(delegate(AbstractEntityAttribute entAttr)
				{
					entAttr.InvalidateSelfVerifyCache();
				});
				eSpace.GetAllChildrenOfType<global::ServiceStudio.Model.Nodes.AbstractDataSet>().Where((global::ServiceStudio.Model.Nodes.AbstractDataSet aggregate) => aggregate.EntitiesUsedInQuery.Any((AbstractEntity ent) => ent.IsRestrictedInQueries)).Apply(delegate(global::ServiceStudio.Model.Nodes.AbstractDataSet source)
				{
					source.RecursiveInvalidateVerifyCache();
				});
				eSpace.GetAllChildrenOfType<global::ServiceStudio.Model.Nodes.AdvancedQuery>().Where((global::ServiceStudio.Model.Nodes.AdvancedQuery sql) => sql.EntitiesUsedInQuery.Any((AbstractEntity ent) => ent.IsRestrictedInQueries)).Apply(delegate(global::ServiceStudio.Model.Nodes.AdvancedQuery source)
				{
					source.RecursiveInvalidateVerifyCache();
				});
				eSpace.GetAllChildrenOfType<global::ServiceStudio.Model.WebWidgets.ComboBox>().Where(delegate(global::ServiceStudio.Model.WebWidgets.ComboBox cb)
				{
					AbstractEntity abstractEntity = cb.SourceAttributeRecord as AbstractEntity;
					return abstractEntity != null && abstractEntity.IsRestrictedInQueries;
				}).Apply(delegate(global::ServiceStudio.Model.WebWidgets.ComboBox cb)
				{
					cb.InvalidateSelfVerifyCache();
				});
			}

			/// <summary>
			/// In library modules, every resource is set to skip deployment.
			/// </summary>
			private static void DisableDeployActionOnLibraries(ESpace eSpace)
			{
				if (eSpace.IsLibraryEspace)
				{
					eSpace.Resources.Apply(delegate(Resource r)
					{
						r.DeployAction = DeployAction.SkipDeploy;
					});
				}
			}

			/// <summary>
			/// Only themes holding a SecondaryColor style value have their user style sheet
			/// updated. Themes with no style values are skipped.
			/// </summary>
			private static void FixThemeEditorGeneratedSecondaryColor(ESpace eSpace)
			{
				IEnumerable<ITheme> enumerable = from t in eSpace.AllThemes
					where !t.ThemeStyleValues.IsNullOrEmpty() && !t.ThemeStyleValues.Where((AbstractThemeValues x) => x.PropertyName == ThemeProperty.SecondaryColor.ToString()).IsEmpty()
					select t;
				if (!enumerable.IsNullOrEmpty())
				{
					foreach (ITheme item in enumerable)
					{
						UpdateUserStyleSheetWithSecondaryColor(eSpace, item);
					}
				}
			}
		}
	}
}
