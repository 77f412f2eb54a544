/*
 * Upgrades list-filter reference actions in a module to a newer parameter layout.
 * UpgradeListFilterSemantics adds a filtered-list output to a referenced action and renames its
 * source input. It then inserts an Assign after each calling node, writing that output back into
 * the expression passed as the source list. RemoveListFilterDuplicateOutput finds the client and
 * server list-filter actions in the reference marked IsServiceCenterReference and deletes extra
 * outputs sharing the filtered-list key. Both regenerate the action's signature hash after
 * changing its parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.UserSettings.Settings;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, IObjectSignature, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
	{
		private static partial class Upgrader
		{
			private static partial class ESpaceUpgrader10x
			{
				private static void UpgradeListFilterSemantics(AbstractReferenceAction action, ObjectKey sourceListParamKey, ObjectKey filteredListParamKey)
				{
					ESpace ownerESpace = action.OwnerESpace;
					// An existing output with the filtered-list key means the upgrade already ran,
					// so returning here keeps repeated runs from adding a second output or more
					// Assign nodes.
					ReferenceGenericOutputParameter referenceGenericOutputParameter = action.OutputParameters.FirstOrDefault((ReferenceGenericOutputParameter p) => p.OriginalKey == filteredListParamKey);
					if (referenceGenericOutputParameter != null)
					{
						return;
					}
					// Single throws if the source-list input is missing or appears more than once.
					ReferenceGenericInputParameter referenceGenericInputParameter = action.InputParameters.Single((ReferenceGenericInputParameter p) => p.OriginalKey == sourceListParamKey);
					referenceGenericInputParameter.SetName("SourceList");
					// The new output is named "List", is keyed and tracked by
					// filteredListParamKey, and is typed as a generic record list resolved in the
					// owning module.
					referenceGenericOutputParameter = new ReferenceGenericOutputParameter(action, "List", filteredListParamKey)
					{
						OriginalKey = filteredListParamKey,
						Index = 2,
						Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, ownerESpace),
					};
					// The signature hash is regenerated after the parameter set changes and before
					// any caller is edited.
					ownerESpace.RegenerateReferenceElementSignatureHash(action);
					foreach (AbstractExecuteAction item in action.ReferersOfType<AbstractExecuteAction>())
					{
						// Each caller must bind exactly one argument to the source input, or
						// Single throws and stops the upgrade.
						Argument argument = item.Arguments.Single((Argument a) => a.Parameter == referenceGenericInputParameter);
						AbstractExpression value = argument.Value;
						// Callers with no value bound to the source list get no Assign, since
						// there is no target to write back to.
						if (value != null)
						{
							// The Assign goes in the caller's parent flow, placed 1000 units below
							// the caller.
							Assign assign = new Assign(item.Parent)
							{
								X = item.X,
								Y = item.Y + 1000
							};
							// Only the caller's first link is spliced: if it exists, the Assign
							// takes over its old target and the link is redirected to the Assign,
							// giving caller, then Assign, then old target; otherwise the caller
							// simply links to the Assign.
							AbstractLink abstractLink = item.Links.FirstOrDefault();
							if (abstractLink == null)
							{
								item.LinkTo(assign);
							}
							else
							{
								assign.LinkTo(abstractLink.TargetNode);
								abstractLink.TargetNode = assign;
							}
							// The caller's new output "<caller>.<output>", for example
							// "ListFilter1.List", is assigned back to the source list expression.
							Assignment assignment = new Assignment(assign);
							// The assigned variable is the source argument's expression text, so
							// the same variable receives the filtered list.
							assignment.SetVariable(value.GetText());
							assignment.SetValue(item.NameForScope + "." + referenceGenericOutputParameter.NameForScope);
						}
					}
				}

				private static void RemoveListFilterDuplicateOutput(ESpace eSpace)
				{
					// A module with IsServiceCenter set is skipped, and the method also returns
					// when no reference is marked IsServiceCenterReference.
					if (eSpace.IsServiceCenter)
					{
						return;
					}
					Reference reference = eSpace.References.FirstOrDefault((Reference r) => r.IsServiceCenterReference);
					if (reference == null)
					{
						return;
					}
					// The client-side and server-side list filters are handled independently;
					// either may be absent.
					ReferenceClientAction referenceClientAction = reference.ReferenceClientActions.FirstOrDefault((ReferenceClientAction a) => a.OriginalKey == FixedKeys.ClientSide_ListFilter);
					if (referenceClientAction != null)
					{
						RemoveListFilterDuplicateOutput(referenceClientAction, FixedKeys.ClientSide_ListFilter_FilteredList);
					}
					ReferenceAction referenceAction = reference.ReferenceActions.FirstOrDefault((ReferenceAction a) => a.OriginalKey == FixedKeys.ListFilter);
					if (referenceAction != null)
					{
						RemoveListFilterDuplicateOutput(referenceAction, FixedKeys.ListFilter_FilteredList);
					}
				}

				private static void RemoveListFilterDuplicateOutput(AbstractReferenceAction action, ObjectKey filteredListParamKey)
				{
					// All outputs matching the key are collected; the first is kept and the rest
					// deleted, so three matches leave one. The hash is regenerated only when
					// something was deleted.
					ReferenceGenericOutputParameter[] array = action.OutputParameters.Where((ReferenceGenericOutputParameter p) => p.OriginalKey == filteredListParamKey).ToArray();
					if (array.Length >= 2)
					{
						array.Skip(1).Apply(delegate(ReferenceGenericOutputParameter p)
						{
							p.Delete();
						});
						action.OwnerESpace.RegenerateReferenceElementSignatureHash(action);
					}
				}
			}
		}
	}
}
