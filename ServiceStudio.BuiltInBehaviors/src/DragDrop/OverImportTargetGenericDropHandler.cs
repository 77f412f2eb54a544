/*
 * Decides whether an item dragged in the editor can be dropped on an import target and, unless the
 * drop is only being tested, carries it out by creating, cloning, moving, linking or converting
 * model objects. Handle looks at what is being dragged: an entity used as a type, a single model
 * object, a multiple selection, a toolbox kind, dragged text or dragged files. Model objects go
 * through the InnerHandle overloads, which may swap a folder target for its parent, then choose
 * between a folder move, a reference refresh through InnerHandleReferenceClone, or a clone with an
 * optional kind conversion. Each path returns a DropResult with feedback and the affected objects,
 * or null to refuse, and the TestOnly flag runs the same checks without changing the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Commands.Auxiliar;
using ServiceStudio.Commands.NewRuntime;
using ServiceStudio.CrashAPI;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;
using ServiceStudio.UserSettings;
using static ServiceStudio.Commands.ScreenFlowCommands;
using System.IO;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Telemetry;




namespace ServiceStudio.DragDrop {
	/// <summary>
	/// Specialises the generic over-target drop handler for IImportTarget targets; it keeps no
	/// fields, so every decision comes from the arguments of each call.
	/// </summary>
	public sealed class OverImportTargetGenericDropHandler : OverDropTargetAbstractDropHandler<OverImportTargetGenericDropHandler, IImportTarget> {
		
		/// <summary>
		/// Tries the dragged payload types in a fixed order and returns the result of the first
		/// branch that applies; entity actions, role actions and web reference methods are refused
		/// before any other check.
		/// </summary>
		protected override DropResult Handle(IImportTarget importTarget, DropParameters dropParameters) {
			if (importTarget is IEntityAction || importTarget is IRoleAction || importTarget is WebReferenceMethod) {
				return null;
			}
			
			// With linking allowed, dragging an entity onto an object that has a type property
			// sets that type to the entity's identifier; if any condition fails, the code falls
			// through to the generic object handling below instead of returning.
			if (dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.LinkCreateOrLinkUpdate)) {
				IObjectWithTypeProperty objWithType = importTarget as IObjectWithTypeProperty;
				if (objWithType != null) {
					AbstractEntity abstractEntity = dropParameters.ObjectBeingDragged as AbstractEntity;
					if (abstractEntity == null) {
						AbstractEntityAttribute backendAttribute = dropParameters.ObjectBeingDragged as AbstractEntityAttribute;
						// An identifier attribute stands for its parent entity; any other
						// attribute leaves abstractEntity null and is treated as an ordinary
						// dragged object.
						if (backendAttribute != null && backendAttribute.IsIdentifierAttribute) {
							abstractEntity = backendAttribute.GetParent();
						}
					}

					if (abstractEntity != null && abstractEntity.IdentifierType != null) {
						PropertyDescriptor propDesc = objWithType.TypePropertyDescriptor?.AsPropertyDescriptor;
						// The type property must exist, be writable for this object and accept the
						// identifier type; for example, a read-only type property skips this
						// shortcut.
						if (propDesc != null && !propDesc.IsReadOnly(objWithType) && propDesc.CanConvertToModel(objWithType, abstractEntity.IdentifierType)) {
							AbstractEntityAttribute attr = objWithType as AbstractEntityAttribute;
							// An attribute of a static entity may only take the identifier of
							// another static entity, while targets that are not attributes, or
							// attributes of regular entities, accept any entity.
							if (abstractEntity.IsStaticEntity || attr == null || !attr.GetParent().IsStaticEntity) {
								// The type is set inside the callback from the entity passed in as
								// ade, not from abstractEntity directly, and TestOnly is
								// forwarded; a false return refuses the drop rather than falling
								// back.
								if (!ModelExtensions.TryCreateReference(objWithType.AsAbstractObject.OwnerESpace, ade => { propDesc.SetValue(objWithType, ade.IdentifierType); }, abstractEntity, dropParameters.TestOnly)) {
									return null;
								}
								
								// The feedback is a Replace labelled with the entity name plus "
								// Identifier", for example "Customer Identifier", and
								// propertyToSelect points at the type property that changed.
								return new DropResult(new DropFeedback(DropType.Replace, AbstractEntityAttribute.EntityRefAttributeIcon, string.Concat(abstractEntity.Name, " Identifier")), objWithType.AsAbstractObject.AbstractObjectKind, objWithType.AsAbstractObject, allowReorder: false, propertyToSelect: propDesc);
							}
						}
					}
				}
			}
			
			// A single model object goes to InnerHandle, and its result, null included, is passed
			// through LegacyWidgetDropHandler.SetWidgetProperties.
			AbstractObject objectBeingDragged = dropParameters.ObjectBeingDragged as AbstractObject;
			if (objectBeingDragged != null) {
				return LegacyWidgetDropHandler.SetWidgetProperties(InnerHandle(objectBeingDragged, dropParameters.DropTargetPresenter,
				                                                               importTarget, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.AllowToMergeText));
			}
			
			MultipleSelectionDrag multipleSelectionDrag = dropParameters.ObjectBeingDragged as MultipleSelectionDrag;
			if (multipleSelectionDrag != null) {
				// Each wrapped object is handled on its own, with the text-merge rule for the
				// selection worked out per object inside that InnerHandle overload.
				DropResult[] results = InnerHandle(multipleSelectionDrag.GetWrappedObjects<AbstractObject>(), dropParameters.DropTargetPresenter, importTarget,
				                                   dropParameters.AllowedDropTypes, dropParameters.TestOnly);
				
				// A multiple drop succeeds only if every item succeeds and all items agree on drop
				// type, target override and relative location override; for example, one widget
				// that would Move and another that would Create gives null for the whole
				// selection.
				if(!results.Any(dr => dr == null) && results.Select(dr => dr.Feedback.DropType).Distinct().IsSingle() &&
				   results.Select(dr => dr.Feedback.DropTargetOverride).Distinct().IsSingle() && results.Select(dr => dr.Feedback.DropTargetRelativeLocationOverride).Distinct().IsSingle()) {
					DropType dropType = results.First().Feedback.DropType;
					// The combined feedback keeps the shared drop type and overrides from the
					// first result and joins the feedback elements of all results.
					DropFeedback dropFeedback = new DropFeedback(dropType,
					                                             results.SelectMany(dr => dr.Feedback.Elements),
					                                             results.First().Feedback.DropTargetOverride,
					                                             results.First().Feedback.DropTargetRelativeLocationOverride);
					
					IEnumerable<AbstractObjectKind> objKinds = results.SelectMany(dr => dr.NewOrUpdatedObjectKinds);
					IEnumerable<AbstractObject> absOjects = results.SelectMany(dr => dr.NewOrUpdatedObjects);
					// Reordering is allowed only when every per-item result allows it.
					return new DropResult(dropFeedback,
					                      objKinds,
					                      absOjects,
					                      results.All(dr => dr.AllowReorder));
					
				}

				return null;
			}

			// A toolbox kind creates a brand-new instance of that kind, which needs CopyOrCreate
			// and a target that imports the kind with no conversion.
			var draggableKind = dropParameters.ObjectBeingDragged as IDraggableKind;
			if (draggableKind != null) {
				if (!dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
					return null;
				}
				
				// Holds the kinds to report in the result; CreateStandardEndNodeIfRequired may
				// append the terminal node kind after the main kind.
				var newObjectKinds = new List<AbstractObjectKind>();
				AbstractObjectKind absObjKindToCreate = draggableKind.AsAbstractObjectKind;
				newObjectKinds.Add(absObjKindToCreate);

				if (!importTarget.CanImportKindWithoutConversion(absObjKindToCreate, tagName => null)) {
					return null;
				}
				
				var newObjects = new List<AbstractObject>();
				AbstractObject newObjSameImportTarget = null;

				// In test mode nothing is created, so the result reports the kind with an empty
				// object list.
				if (!dropParameters.TestOnly) {
					Model.Flows.WebFlow flow = importTarget.Object as Model.Flows.WebFlow;
					
					// Web screens and email screens are created through flow commands instead of
					// CreateInstanceInParent; three kinds are told apart: the legacy web screen,
					// the new-runtime web screen and the new-runtime email screen.
					if (absObjKindToCreate == Model.Nodes.AbstractWebInteractiveContentNodeKind<Model.Nodes.WebScreen.Kind>.Instance ||
					    absObjKindToCreate == Model.NRNodes.AbstractWebInteractiveContentNodeKind<Model.NRNodes.WebScreen.Kind>.Instance ||
					    absObjKindToCreate == Model.NRNodes.AbstractWebContentNodeKind<Model.NRNodes.EmailScreen.Kind>.Instance
					) {
						if (absObjKindToCreate == Model.NRNodes.AbstractWebInteractiveContentNodeKind<Model.NRNodes.WebScreen.Kind>.Instance) {
							// The target is cast to the new-runtime WebFlow, and a null command
							// result leaves newObjects empty.
							var result = Commands.NewRuntime.WebFlowCommands.AddWebScreen.CommandExecute(importTarget.Object as Model.NRFlows.WebFlow, dropParameters.DropTargetPresenter);
							var newScreen = result?.Objects.Single();
							if (newScreen != null) {
								newObjects.Add(newScreen);
							}
						} else if (absObjKindToCreate == Model.NRNodes.AbstractWebContentNodeKind<Model.NRNodes.EmailScreen.Kind>.Instance) {
							var result = Commands.NewRuntime.WebFlowCommands.AddEmailScreen.CommandExecute(importTarget.Object as Model.NRFlows.WebFlow, dropParameters.DropTargetPresenter);
							var newScreen = result?.Objects.Single();
							if (newScreen != null) {
								newObjects.Add(newScreen);
							}
						} else {
							var result = Commands.ScreenFlowCommands.AddWebScreen.CommandExecute(flow, dropParameters.DropTargetPresenter);
							var newScreen = result?.Objects.Single();
							if (newScreen != null) {
								newObjects.Add(newScreen);
							}
						}
						
						// If none of the screen commands produced a screen, the drop is refused.
						if (newObjects.IsEmpty()) {
							return null;
						}
					}
					else if (flow != null && absObjKindToCreate == Model.Nodes.AbstractWebContentNodeKind<Model.Nodes.EmailScreen.Kind>.Instance) {
						newObjects.Add(Commands.ScreenFlowCommands.AddEmailScreen.CommandExecute(flow, dropParameters.DropTargetPresenter).Objects.Single());
					}
					else {
						// As built, the chain maps a creation error to a null object and attaches
						// telemetry with the display names and types of the dragged kind and the
						// target, so a failure ends in the null check that follows.
						AbstractObject newObj = Safe.Function(() => draggableKind.CreateInstanceInParent(importTarget.Object))
						                            .OnError(_ => null)
						                            .LogToTelemetry("CreateInstanceInParent_Failed",
						                                            new Dictionary<string, string> {
							                                            { "object", draggableKind.DisplayName },
							                                            { "objectType", draggableKind.GetType().Name },
							                                            { "objectKind", draggableKind.AsAbstractObjectKind.DisplayName },
							                                            { "target", importTarget.Object.DisplayName },
							                                            { "targetKind", importTarget.Object.KindDisplayName() }
						                                            })
						                            .ExecuteWithSilentErrorHandling("CreateInstanceInParent");
						if (newObj == null) {
							return null;
						}

						// objectBeingDragged is always null here, because a dragged AbstractObject
						// already returned further up.
						if (newObj is AbstractDataSet createdAbsDataSet) {
							DataSetTelemetryHelper.SendDataSetCreationTelemetry(createdAbsDataSet, objectBeingDragged);
						}
						
						newObjects.Add(newObj);
						// For flows, a node kind that needs a standard end node also gets one
						// created and linked, and both are added to the reported lists.
						CreateStandardEndNodeIfRequired(importTarget.Object, newObj, newObjects, newObjectKinds);
					}
				}
				
				DropResult modelDropResult = null;
				// When the first new object is a custom object, its descriptor can supply the
				// whole feedback in place of the default one.
				ICustomObject devObj = newObjects.FirstOrDefault() as ICustomObject;
				if (devObj != null) {
					modelDropResult = devObj.GetCustomObjectDescriptor().OverrideInitializationFeedback(devObj).AsDropResult();
				}

				// The default feedback is a Create with the kind's icon and display name, and the
				// object to select is the first new object when there is one.
				return LegacyWidgetDropHandler.SetWidgetProperties(modelDropResult ?? new DropResult(new DropFeedback(DropType.Create,  draggableKind.GetIconForObject(importTarget.Object.AsAbstractObject(), true),  draggableKind.DisplayName), 
				                                                                                     newObjectKinds.AsEnumerable(), 
				                                                                                     newObjects.AsEnumerable(),
				                                                                                     allowReorder: true, null, null, (newObjSameImportTarget ?? newObjects.FirstOrDefault()).ToEnumerable()));
			}
			
			// Dragged text is turned into a model object by the first text conversion the target
			// offers.
			DraggedText draggedText = dropParameters.ObjectBeingDragged as DraggedText;
			if (draggedText != null) {
				// A move is preferred when allowed; otherwise CopyOrCreate must be set, or the
				// drop is refused.
				bool isMove = dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.MoveOrOpen);

				if (!isMove && !dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
					return null;
				}
				
				// Only the first conversion is used, even if more are offered; with none the drop
				// is refused.
				IConversionFromText toDrop = ConversionFromText.GetConversions(importTarget, null).FirstOrDefault();
				if (toDrop == null) {
					return null;
				}
				
				AbstractObject newObject = null;
				if (!dropParameters.TestOnly) {
					// The text is removed from its source only in a move, and only after the
					// conversion has produced the new object.
					newObject = toDrop.Convert(draggedText.Content, importTarget);
					if (isMove) {
						draggedText.CallRemoveFromSourceActionBeforeDrop();
					}
				}

				return new DropResult(new DropFeedback(isMove ? DropType.Move : DropType.Create,
													   toDrop.TargetKind.GetIconForObject(importTarget.Object.AsAbstractObject(), false),
								                       draggedText.Content),
				                      toDrop.TargetKind.AsAbstractObjectKind, newObject,
				                      allowReorder: true);
			}

			// Dragged files are the last payload type handled; anything else ends in null.
			DraggedFiles draggedFile = dropParameters.ObjectBeingDragged as DraggedFiles;
			if (draggedFile == null) {
				return null;
			}

			// eSpace is non-null only when the target itself is the module, and resources and
			// images are created only in that case.
			ESpace eSpace = importTarget.Object as ESpace;
			// Each path is read with TryGetBinary, and paths that yield no bytes are dropped; each
			// Pair holds the bytes in First and the path in Second.
			var resourcesAndImagesBinariesAndPaths = draggedFile.Paths
			                                                 .Select(p => Pair.Create(Runtime.Instance.TryGetBinary(p), p))
			                                                 .Where(binaryAndPath => binaryAndPath.First != null)
			                                                 .ToArray();
			var imagesBinariesAndPaths = resourcesAndImagesBinariesAndPaths.Where(p => Runtime.Instance.GetImageMetadata(p.First, p.Second, false).IsValidImage).ToArray();
			// Image handling is tried only when every readable file is a valid image; for example,
			// two PNG files and one PDF skip it. If TryHandleImageDrop refuses, the files are
			// tried as resources.
			if (imagesBinariesAndPaths.Any() && imagesBinariesAndPaths.Count() == resourcesAndImagesBinariesAndPaths.Count()) {
				DropResult imageDropResult = TryHandleImageDrop(resourcesAndImagesBinariesAndPaths, imagesBinariesAndPaths, importTarget, dropParameters, eSpace);
				if (imageDropResult != null) {
					return imageDropResult;
				}
			}

			// Resource creation needs the target to import resources with no conversion and needs
			// CopyOrCreate.
			if (importTarget.CanImportKindWithoutConversion(AbstractResourceKind<Resource.Kind>.Instance, tagName => null))
			{
				if (!dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
					return null;
				}

				// Don't create the resources if we're dropping them on a module. Just do what we'd do if the object wasn't being dragged, 
				// so that we add these to the Resources static folder.
				if (importTarget is ESpace && imagesBinariesAndPaths.Any()) {
					return null; 
				}

				// In test mode, or with a target that is not the module, no resources are created,
				// but the feedback still lists the files.
				Resource[] newObjects = EmptyArray<Resource>.Instance;
				if (!dropParameters.TestOnly && eSpace != null) {
					newObjects = resourcesAndImagesBinariesAndPaths.Select(binaryAndPath => Resource.Create(eSpace, binaryAndPath.First, binaryAndPath.Second)).ToArray();
				}

				// The label joins file names without extensions with ", ", so "logo.png" and
				// "styles.css" give "logo, styles".
				return new DropResult(new DropFeedback(DropType.Create,
				                                       AbstractResourceKind<Resource.Kind>.Instance.Icon,
				                                       resourcesAndImagesBinariesAndPaths.Select(binaryAndPath => Path.GetFileNameWithoutExtension(binaryAndPath.Second)).StrCat(", ")),
				                      AbstractResourceKind<Resource.Kind>.Instance.ToEnumerable<AbstractObjectKind>(),
				                      newObjects.Cast<AbstractObject>(), allowReorder:true);
			}
	
			return null;
		}

		/// <summary>
		/// Tries three image outcomes in order: create Image objects in the module, replace the
		/// picture of an image widget, or build a picture entity around the entity holding the
		/// target. Null lets Handle go on to resource creation.
		/// </summary>
		private static DropResult TryHandleImageDrop(Pair<byte[], string>[] resourceBinaryAndPaths, Pair<byte[], string>[] imageBinariesAndPaths, IImportTarget importTarget, DropParameters dropParameters, 
			                                         ESpace eSpace) {
			// A target that imports images directly gets one Image per file, with the same
			// test-mode and module-only rules as resources.
			if (importTarget.CanImportKindWithoutConversion(AbstractImageKind<Model.Image.Kind>.Instance, tagName => null)) {
				if (!dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
					return null;
				}
				
				Model.Image[] newObjects = EmptyArray<Model.Image>.Instance;
				if (!dropParameters.TestOnly && eSpace != null) {
					newObjects = imageBinariesAndPaths.Select(binaryAndPath => Model.Image.Create(eSpace, binaryAndPath.First, binaryAndPath.Second)).ToArray();
				}

				return new DropResult(new DropFeedback(DropType.Create,
				                                       AbstractImageKind<Model.Image.Kind>.Instance.Icon,
				                                       imageBinariesAndPaths.Select(binaryAndPath => Path.GetFileNameWithoutExtension(binaryAndPath.Second)).StrCat(", ")),
				                      AbstractImageKind<Model.Image.Kind>.Instance.ToEnumerable<AbstractObjectKind>(),
				                      newObjects.Cast<AbstractObject>(), allowReorder:true);
			}
			
			// The remaining options work with one image taken by FirstIfSingleOrDefault; a null
			// result means no drop here.
			Pair<byte[], string> singleImageBinaryAndPath = imageBinariesAndPaths.FirstIfSingleOrDefault();
			if (singleImageBinaryAndPath != null) {
				byte[] binary = singleImageBinaryAndPath.First;
				string path = singleImageBinaryAndPath.Second;

				// Dropping one image on an Image widget creates an Image in the widget's module
				// and assigns it; this needs LinkCreateOrLinkUpdate, and without it the method
				// returns null without trying the entity path.
				Model.WebWidgets.Image abstractImage = importTarget.Object as Model.WebWidgets.Image;
				if (abstractImage != null && imageBinariesAndPaths.IsSingle()) {
					if (!dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.LinkCreateOrLinkUpdate)) {
						return null;
					}

					if (!dropParameters.TestOnly) {
						Model.Image newImage = Model.Image.Create(importTarget.Object.OwnerESpace, binary, path);
						abstractImage.ActualImage = newImage;
					}
						
					// The feedback shows the file name with its extension, unlike the create paths
					// above.
					return new DropResult(new DropFeedback(DropType.Replace, 
					                                       abstractImage.Icon,
					                                       Path.GetFileName(path)),
					                      abstractImage.AbstractObjectKind,
						                  abstractImage, allowReorder:false);
				}

				// With CopyOrCreate, an entity at or above the target can get a picture entity,
				// and the Image is passed as a factory rather than created up front.
				if (dropParameters.AllowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
					AbstractEntity entity = importTarget.Object.FindParentOrSelf<AbstractEntity>();
					Entity bottomNodeInChain;
					string message;
					if (entity != null && PictureEntityCommands.TryCreatePictureEntity(entity, () => Model.Image.Create(entity.OwnerESpace, binary, path), dropParameters.TestOnly, out message, out bottomNodeInChain,
					                                                                   aggregator:dropParameters.DropTargetPresenter.Aggregator)) {
						// The feedback redirects the drop onto the entity itself through the
						// target and relative-location overrides and marks the entity icon with an
						// overlay.
						return new DropResult(new DropFeedback(DropType.Create, AbstractCoreEntityKind<Entity.Kind>.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), message, entity, OverDropTargetRelativeLocation.Instance),
						                      AbstractCoreEntityKind<Entity.Kind>.Instance, bottomNodeInChain, allowReorder:false);    
					}
				}
			}

			return null;
		}

		/// <summary>
		/// When the dropped node kind requires a standard end node and the destination is a flow,
		/// creates the flow's terminal node kind, links the new node to it, and appends both the
		/// node and its kind to the caller's lists so the DropResult reports them.
		/// </summary>
		private void CreateStandardEndNodeIfRequired(AbstractObject destination, AbstractObject draggedObject, List<AbstractObject> operationResult, List<AbstractObjectKind> operationKinds) {
			AbstractFlow absFlow = destination as AbstractFlow;
			if (draggedObject.AbstractObjectKind.DraggedKindRequiresStandardEndNode() && absFlow != null) {
				var createdTerminalNode = absFlow.GetStandardTerminalNodeKind().CreateInstanceInParent(absFlow);
				(draggedObject as AbstractNode).LinkTo(createdTerminalNode);
				operationResult.Add(createdTerminalNode);
				operationKinds.Add(absFlow.GetStandardTerminalNodeKind());
			}
		}
		
		/// <summary>
		/// Returns true only when the parent's last child widget is a grid child whose layout
		/// forces a wrap; a null parent or no children gives false.
		/// </summary>
		private bool LastChildForcesWrap(ITopLevelWebWidgetParent parent) {
			if (parent == null) {
				return false;
			}
			var lastChild = parent.GetChildWidgets().LastOrDefault();
			return lastChild is IGridChildWidget gridChild && gridChild.GridLayout.WidgetForcesWrap();
		}


		/// <summary>
		/// Handles each selected object on its own and lets text merge only when neither
		/// neighbouring text widget is also in the selection. For example, dragging a text block
		/// together with the widget right after it gives false for both, so the move does not merge
		/// them.
		/// </summary>
		private DropResult[] InnerHandle(IEnumerable<AbstractObject> objectsBeingDragged, IPresenter dropTargetPresenter, IImportTarget importTarget, AllowedDropTypes allowedDropTypes, bool testOnly) {

			/*
			 * We currently only drop TextBlocks OR Text Widgets together with a widget, when dragging them from the toolbox.
			 * Any other combination would make no sense to add.
			 */
			return objectsBeingDragged.Select(obj => {
						bool allowToMergeText = true;
						var neighbouringTextBlockBefore = (obj as AbstractWebWidget)?.TryGetSiblingWidget(previous: true) as ITextWidget;
						var neighbouringTextBlockAfter = (obj as AbstractWebWidget)?.TryGetSiblingWidget(previous: false) as ITextWidget;

						// Contains walks objectsBeingDragged again for each object, so the
						// sequence is enumerated once per item plus once per check.
						allowToMergeText = (neighbouringTextBlockBefore == null || !objectsBeingDragged.Contains((AbstractObject) neighbouringTextBlockBefore))
						                   && (neighbouringTextBlockAfter == null || !objectsBeingDragged.Contains((AbstractObject) neighbouringTextBlockAfter));

						return InnerHandle(obj, dropTargetPresenter, importTarget, allowedDropTypes, testOnly, allowToMergeText);
						}).ToArray();
		}

		/// <summary>
		/// Moves only by changing the object's model folder, where a null folder means the root of
		/// its tree folder; in test mode the folder is left as it is.
		/// </summary>
		private static DropResult HandleMove(IObjectWithModelFolder objBeingMoved, ModelFolder targetFolder, bool testOnly) {
			AbstractObject absObject = objBeingMoved.AsAbstractObject;
			if (!testOnly) {
				objBeingMoved.Folder = targetFolder;
			}
				
			return new DropResult(new DropFeedback(DropType.Move,
			                                       absObject.Icon,
				                                   absObject.DisplayName),
			                      absObject.AbstractObjectKind, absObject,
				                  allowReorder: false);
		}

		/// <summary>
		/// When the target is a model folder and the presenter is a module tree, cloning targets
		/// the folder containing it, while the original folder is kept for the move and
		/// folder-assignment decisions.
		/// </summary>
		private DropResult InnerHandle(AbstractObject objectBeingDragged, IPresenter dropTargetPresenter, IImportTarget importTarget, AllowedDropTypes allowedDropTypes, bool testOnly, bool allowToMergeText) {
			IImportTarget originalImportTarget = importTarget;
			ModelFolder folder = importTarget as ModelFolder;
			if (folder != null) {
				IFrameworkESpaceTreePresenter somePresenter = dropTargetPresenter as IFrameworkESpaceTreePresenter;
				if (somePresenter != null) {
					importTarget = (IImportTarget) somePresenter.GetFolderContaining(folder);
				}
			}
			
			return InnerHandle(objectBeingDragged, dropTargetPresenter, importTarget, originalImportTarget, allowedDropTypes, testOnly, allowToMergeText);
		}
		
		/// <summary>
		/// Runs the checks in order: refusals, same-module folder moves, self or parent drops,
		/// image-to-entity, cross-module references, then clone or move with an optional conversion
		/// and the choice of drop type.
		/// </summary>
		private DropResult InnerHandle(AbstractObject objectBeingDragged, IPresenter dropTargetPresenter, IImportTarget importTarget,
		                               IImportTarget originalImportTarget, AllowedDropTypes allowedDropTypes, bool testOnly, bool allowToMergeText) {
			// Model folders themselves are never dropped through this path.
			if (objectBeingDragged is AbstractModelFolder) {
				return null;
			}

			if (!objectBeingDragged.AbstractObjectKind.CanBeRootOfImport(objectBeingDragged)) {
				return null;
			}
			
			// A target that is a reference element accepts drops only if it is also a top-level
			// reference element parent.
			if (importTarget.Object is IReferenceElement && !(importTarget.Object is ITopLevelReferenceElementParent)) {
				return null;
			}

			// New-runtime modules refuse signature elements whose original key is in the fixed
			// list of objects unavailable there.
			if (importTarget.Object.OwnerESpace.IsNewRuntime) {
				ISignatureVisibleReferenceElement sigElement = objectBeingDragged as ISignatureVisibleReferenceElement;
				if (sigElement != null && FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(sigElement.OriginalKey))
					return null;
			}

			// An object the user cannot delete cannot be moved, so Move is cleared and only copy
			// or link remain.
			if (!objectBeingDragged.CanBeUserDeleted) {
				allowedDropTypes &= ~AllowedDropTypes.MoveOrOpen; //not allowed
			}

			// A Move within the same module first tries a plain folder reassignment, checked
			// against the original target and not the remapped one.
			if (allowedDropTypes.IsSetIn(AllowedDropTypes.MoveOrOpen) && (originalImportTarget.Object.OwnerESpace == objectBeingDragged.OwnerESpace)) {
				//trying to move it elsewhere instead of cloning
				var moveable = objectBeingDragged as IObjectWithModelFolder;
				// Top-level reference elements never take this folder-move path.
				if (moveable != null && !(objectBeingDragged is ITopLevelReferenceElement)) {
					var folderForTarget = originalImportTarget as IFolder;
					// Dropping on the tree folder whose name matches the object's current folder
					// moves it to the root; for example, an action in a subfolder of "Server
					// Actions" dropped on "Server Actions" gets a null folder.
					if (folderForTarget != null && moveable.Folder != null && moveable.Folder.ESpaceTreeFolder.DisplayName() == folderForTarget.Name) {
						return HandleMove(moveable, null, testOnly); //can be moved to the root of the E Space
					}
					var modelFolder = originalImportTarget as ModelFolder;
					// Dropping on a model folder inside the tree folder where this object kind is
					// listed moves the object into that folder.
					if (modelFolder != null && ((AbstractModelFolder) modelFolder).ESpaceTreeFolder.DisplayName() == objectBeingDragged.AbstractObjectKind.GetESpaceTreeFolderForObject(objectBeingDragged)) {
						return HandleMove(moveable, modelFolder, testOnly);
					}
				}
			}

			// Dropping an object on itself, on a child, or on its current parent in a matching
			// collection cannot be a move: with Link allowed the drop narrows to Link only,
			// otherwise it is refused, and copy-only drops go on.
			if (importTarget.Object.IsChildOf((IImportTarget) objectBeingDragged) 
			    || ( objectBeingDragged.GetParent() == importTarget.Object 
			         && (importTarget.Collections.IsEmpty() || importTarget.Collections.Contains(objectBeingDragged.CollectionMetadata) )
			       )) {
				//means we're dropping an object on top of itself or a child, so not allowing the move
				if (allowedDropTypes.IsSetIn(AllowedDropTypes.MoveOrOpen)) {
					if (allowedDropTypes.IsSetIn(AllowedDropTypes.LinkCreateOrLinkUpdate)) {
						allowedDropTypes = AllowedDropTypes.LinkCreateOrLinkUpdate;
					}
					else {
						return null;
					}
				}
			}
			
			// An Image dropped inside an entity tries to build a picture entity first, and if that
			// fails it goes on to normal cloning.
			if (allowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
				
				// Drag and drop image to entity image attribute
				Model.Image image = objectBeingDragged as Model.Image;
				
				if (image != null) {
					var entity = importTarget.Object.FindParentOrSelf<AbstractEntity>();
					Entity bottomNodeInChain;
					string message;
					if (entity != null && PictureEntityCommands.TryCreatePictureEntity(entity, () => image, testOnly, out message, out bottomNodeInChain, 
					                                                                   aggregator:dropTargetPresenter.Aggregator)) {
						return new DropResult(new DropFeedback(DropType.Create, AbstractCoreEntityKind<Entity.Kind>.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), message, entity, OverDropTargetRelativeLocation.Instance),
						                      AbstractCoreEntityKind<Entity.Kind>.Instance, bottomNodeInChain, allowReorder:false);
					}
				}
			}

			IKindConversion conversionToUse = null;
			bool cloneAllowed = false;

			//this is the case of trying to drop a reference coming from a reference consumer onto itself (consumer) -> need to check if cloning is allowed and if there are deeper references
			if (allowedDropTypes.IsSetIn(AllowedDropTypes.LinkCreateOrLinkUpdate) && (objectBeingDragged.OwnerESpace.Key != importTarget.Object.OwnerESpace.Key)) {
				ITopLevelReferenceableElement objBeingDraggedRef = objectBeingDragged as ITopLevelReferenceableElement;
				if (objBeingDraggedRef != null && objBeingDraggedRef.Public) {
					// On the module itself, the collection must match the object or its
					// referenceable parent; cloning then targets the module's reference-only
					// import target, and a folder named "Local Storage" blocks it.
					if (importTarget.Object is ESpace) {
						if (importTarget.Collections.IsEmpty()
						    || importTarget.Collections.Contains(objectBeingDragged.CollectionMetadata)
						    || objectBeingDragged.GetParent() is ITopLevelReferenceableElement
						    && importTarget.Collections.Contains(objectBeingDragged.GetParent().CollectionMetadata)) {
							var globalImportTarget = ((ESpace) importTarget.Object).GetImportTargetRestrictedToReferences();
							var isLocalStorage = importTarget is IFolder folder && folder.Name == "Local Storage";
							cloneAllowed = !isLocalStorage
							               && ObjectCloner.CloneAllowed(objectBeingDragged, globalImportTarget, ref conversionToUse);
							if (cloneAllowed) {
								importTarget = globalImportTarget;
							}
							else {
								// If that clone is not allowed, the deepest parent that both
								// modules share is tried with InnerHandleReferenceClone, which may
								// return a result or redirect importTarget.
								AbstractObject deepestCompatibleParent = GlobalCompoundKey.Create(objectBeingDragged).GetDeepestCompatibleParent(objectBeingDragged.OwnerESpace, importTarget.Object.OwnerESpace);
								if (deepestCompatibleParent != null) {
									var res = InnerHandleReferenceClone(objBeingDraggedRef, deepestCompatibleParent, ref conversionToUse, ref importTarget, 
									                                    ref cloneAllowed, testOnly);
									if (res != null) {
										return res;
									}
								}
							}
						}
					}

					// For other targets, or when the module path did not allow cloning, the shared
					// parent must lie under the target, or under the target object within a listed
					// collection.
					if (!cloneAllowed) {
						AbstractObject deepestCompatibleParent = GlobalCompoundKey.Create(objectBeingDragged).GetDeepestCompatibleParent(objectBeingDragged.OwnerESpace, importTarget.Object.OwnerESpace);
						if (deepestCompatibleParent != null &&
						    (deepestCompatibleParent.IsChildOf(importTarget) ||
						     (deepestCompatibleParent.IsChildOf((IImportTarget) importTarget.Object) && importTarget.Collections.Contains(deepestCompatibleParent.CollectionMetadata)))) {
							var res = InnerHandleReferenceClone(objBeingDraggedRef, deepestCompatibleParent, ref conversionToUse, ref importTarget, ref cloneAllowed, testOnly);
							if (res != null) {
								return res;
							}
						}
					}
				}
			}

			bool isMove = false;

			// A scoped variable dropped into its own parent is refused.
			var scopeVar = objectBeingDragged as AbstractScopedVariable;
			if (scopeVar != null && scopeVar.GetParent() == importTarget.Object) {
				return null;
			}

			// A clone already allowed by the reference path is kept; otherwise ObjectCloner
			// decides and may fill in conversionToUse.
			cloneAllowed = cloneAllowed || ObjectCloner.CloneAllowed(objectBeingDragged, importTarget, ref conversionToUse);

			if (!cloneAllowed) {
				return null;
			}

			// A reference conversion requires Link and counts as a move, which later gives Replace
			// feedback.
			if (conversionToUse != null && conversionToUse.IsReferenceConversion) {
				if (!allowedDropTypes.IsSetIn(AllowedDropTypes.LinkCreateOrLinkUpdate)) {
					return null;
				}
				isMove = true;
			}

			// The perceived kind is the kind the object will have after the drop: its own kind, or
			// the conversion's target kind.
			AbstractObjectKind perceivedTargetKind = conversionToUse == null ? objectBeingDragged.AbstractObjectKind : conversionToUse.PerceivedTargetKind;
			
			var childMetaData = importTarget.Object.GetChildCollectionMetadataForKind(perceivedTargetKind);
			if (childMetaData != null) {
				ISSCollection coll = childMetaData.GetCollection(importTarget.Object);
				// Since && binds tighter than ||, this refuses when a singleton collection is
				// already filled, or when the kind has a signature element index whose key already
				// exists in the target collection.
				if (childMetaData.IsSingleton && !Collections.IsEmpty(coll) || perceivedTargetKind.SignatureElementIndex != default(LocalKeyValue) && ((IKeyedCollection) coll).Contains(perceivedTargetKind.SignatureElementIndex.ToObjectKey(importTarget.Object.Key))) {
					//If we try to drag a singleton and the target already contains an instance, don't allow it
					//If we try to drag an element that already exists in the same parent and collection, don't allow it 
					
					//NOTE: The above singleton check also prevents some interesting drag&drop stuff, 
					//      like dragging a Form to where a Collector is going to be dropped. However
					//      the same thing can be achieved by drag&dropping a Form to somewhere else
					//      and then using CTRL+drag to move and convert the Form into a Collector
					//      in its final location. Not sure that this is worth the effort at this point.
					return null; 
				}
			}

			DropType dropType;
			if (isMove) {
				dropType = DropType.Replace;
			}
			else {
				// Starts true only for a drop from another module; same-module objects shown in
				// the tree and dropped under a parent of a different kind are also set true,
				// unless they land in a folder of their own kind.
				var objBeingDraggedBelongsDifferEspaceAndIsNotUIRoutine = importTarget.Object.OwnerESpace != objectBeingDragged.OwnerESpace;
				if (!objBeingDraggedBelongsDifferEspaceAndIsNotUIRoutine &&
				    objectBeingDragged.AbstractObjectKind.IsShownInESpaceTree &&
				    !(objectBeingDragged is IPlaceholderWidget) &&
				    objectBeingDragged.GetParent().AbstractObjectKind != importTarget.Object.AbstractObjectKind &&
				    !(objectBeingDragged.GetParent() is AbstractScreenFlow)) {
					bool draggedToFolderOfSameKind = false;
					// Server actions in a server actions folder, client action flows in a client
					// actions folder, and test cases in test case folders count as folders of the
					// same kind.
					if (objectBeingDragged is UserAction) {
						ModelFolder actionFlowModelFolder = importTarget.Object as ModelFolder;
						draggedToFolderOfSameKind = actionFlowModelFolder != null && actionFlowModelFolder.IsAServerActionsFolder;
					}
					if (!draggedToFolderOfSameKind && objectBeingDragged is ClientActionFlow) {
						ModelFolder clientActionFlowModelFolder = importTarget.Object as ModelFolder;
						draggedToFolderOfSameKind = clientActionFlowModelFolder != null && clientActionFlowModelFolder.IsAClientActionsFolder;
					}
					UserAction userActionBeingDragged = objectBeingDragged as UserAction;
					if (userActionBeingDragged != null && userActionBeingDragged.Folder != null && importTarget is IFolder && ((IFolder)importTarget).Name == "Server Actions") {
						draggedToFolderOfSameKind = true;
					}
					ClientActionFlow clientActionFlowBeingDragged = objectBeingDragged as ClientActionFlow;
					if (clientActionFlowBeingDragged != null && clientActionFlowBeingDragged.Folder != null && importTarget is IFolder && ((IFolder)importTarget).Name == "Client Actions") {
						draggedToFolderOfSameKind = true;
					}
					if (objectBeingDragged is TestCase && importTarget.Object is TestCaseFolder) {
						draggedToFolderOfSameKind = true;
					}
					if (objectBeingDragged is TestCaseInsideFolder && importTarget is IFolder && ((IFolder)importTarget).Name == "Test Cases") {
						draggedToFolderOfSameKind = true;
					}
					
					if (!draggedToFolderOfSameKind) {
						//move to different types of folder assumes change
						objBeingDraggedBelongsDifferEspaceAndIsNotUIRoutine = true;
					}
				}

				// When the flag is true, Create is preferred over Move; otherwise Move is
				// preferred over Create. With neither allowed the drop is refused.
				if (objBeingDraggedBelongsDifferEspaceAndIsNotUIRoutine) {
					if (allowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
						dropType = DropType.Create;
					}
					else if (allowedDropTypes.IsSetIn(AllowedDropTypes.MoveOrOpen)) {
						dropType = DropType.Move;
					}
					else {
						return null;
					}
				}
				else {
					if (allowedDropTypes.IsSetIn(AllowedDropTypes.MoveOrOpen)) {
						dropType = DropType.Move;
					}
					else if (allowedDropTypes.IsSetIn(AllowedDropTypes.CopyOrCreate)) {
						dropType = DropType.Create;
					}
					else {
						return null;
					}
				}
			}
			
			AbstractObject newObj = null;
			if (!testOnly) {
				if (dropType == DropType.Move) {
					// The new object is checked against the perceived kind, so a move or clone
					// that gives another kind fails here and not later.
					newObj = ObjectCloner.MoveObject(objectBeingDragged, importTarget, conversionToUse, allowToMergeText);
				}
				else {
					newObj = ObjectCloner.CloneObject(objectBeingDragged, importTarget, conversionToUse, Enumerable.Empty<Pair<ObjectKey, IImportAdditionalData>>(), dropTargetPresenter);
				}
				newObj.AbstractObjectKind.MustBe(perceivedTargetKind);
				
				if (newObj is AbstractDataSet createdAbsDataSet) {
					DataSetTelemetryHelper.SendDataSetCreationTelemetry(createdAbsDataSet, objectBeingDragged);
				}

				// A node placed in a flow is arranged inside that flow.
				var newNode = newObj as AbstractNode;
				if (newNode != null) {
					AbstractFlow parent = newNode.Parent as AbstractFlow;
					if (parent != null) {
						FlowArrange.ArrangeNodesInFlow(parent, newNode.ToEnumerable());
					}
				}

				var newObjAsObjWfolder = newObj as IObjectWithModelFolder;
				
				// set folder to root when folder is not compatible with the item 
				if (newObjAsObjWfolder != null) {
					// The new object is put into the original target's model folder, or into the
					// root when the target was not a model folder, except when a top-level
					// referenceable element became a top-level reference element.
					var isTopLevelReferenceParent = newObjAsObjWfolder is ITopLevelReferenceElement;
					var isTopLevelReferenceable = objectBeingDragged is ITopLevelReferenceableElement;
					
					
					if (!(isTopLevelReferenceParent && isTopLevelReferenceable))
						newObjAsObjWfolder.Folder = (AbstractModelFolder)(originalImportTarget as ModelFolder);
				}
			}

			var stringToUse = objectBeingDragged.DisplayName;
			
			// With the feature on, actions and service API methods get a conversion label when the
			// kind changes or the drop is not a move, for example "Save (Convert to " plus the
			// target kind's display name plus ")".
			if (FeaturesProvider.Values.DragDropConvertLabel) { 
				if ((objectBeingDragged is UserAction) || (objectBeingDragged is ClientActionFlow) || (objectBeingDragged is ServiceAPIMethod)) {
					if (!objectBeingDragged.AbstractObjectKind.Equals(perceivedTargetKind) || !isMove) {
						stringToUse = objectBeingDragged.DisplayName + " (Convert to " + perceivedTargetKind.DisplayName + ")";
					}
				}
			}

			// The object's own icon is shown when the kind is unchanged or the drop is a move;
			// otherwise the converted kind's icon is shown.
			return new DropResult(
				new DropFeedback(
					dropType,
					(objectBeingDragged.AbstractObjectKind == perceivedTargetKind) || isMove ? objectBeingDragged.Icon : perceivedTargetKind.Icon,
					stringToUse),
				perceivedTargetKind, newObj,
				allowReorder:true);
		}

		/// <summary>
		/// When the shared parent differs from the dragged object, only tests cloning into that
		/// parent and, if allowed, redirects importTarget through the ref and returns null so the
		/// caller goes on. When they are the same, the consumer already holds the reference, which
		/// is upgraded if hidden or refreshed otherwise, and a Replace result is returned.
		/// </summary>
		private DropResult InnerHandleReferenceClone(ITopLevelReferenceableElement objectBeingDragged, AbstractObject deepestCompatibleParent, ref IKindConversion conversionToUse, ref IImportTarget importTarget, ref bool cloneAllowed, bool testOnly) {
			if (deepestCompatibleParent.GetGlobalObjectKey() != ((IObject) objectBeingDragged).AsAbstractObject.GetGlobalObjectKey()) {
				cloneAllowed = ObjectCloner.CloneAllowed(((IObject) objectBeingDragged).AsAbstractObject, (IImportTarget) deepestCompatibleParent, ref conversionToUse);
				
				if (cloneAllowed) {
					importTarget = deepestCompatibleParent;
				}
			}
			else {
				ITopLevelReferenceElement refElem = (ITopLevelReferenceElement) deepestCompatibleParent;
				if (refElem.Hidden) {
					if (!testOnly) {
						refElem.UpgradeHiddenReference(((IObject) objectBeingDragged).AsAbstractObject, false);
					}

					return new DropResult(new DropFeedback(DropType.Replace, ((IObject) objectBeingDragged).AsAbstractObject.Icon, ((IObject) objectBeingDragged).AsAbstractObject.DisplayName),
					                      deepestCompatibleParent.AbstractObjectKind, testOnly ? null : ((IObject) refElem).AsAbstractObject, allowReorder: false);
				}
				else {
					if (!testOnly) {
						// Refreshing may give another reference object, and that object is the one
						// reported in the result.
						refElem = objectBeingDragged.TryRefreshReferenceInConsumer(((IObject) refElem).AsAbstractObject.OwnerESpace);
					}

					return new DropResult(new DropFeedback(DropType.Replace, ((IObject)objectBeingDragged).AsAbstractObject.Icon, ((IObject) objectBeingDragged).AsAbstractObject.DisplayName),
					                      deepestCompatibleParent.AbstractObjectKind, testOnly ? null : ((IObject) refElem).AsAbstractObject, allowReorder: false);
				}
			}
			
			// Null here is not a refusal: the caller goes on with the updated cloneAllowed,
			// conversionToUse and importTarget.
			return null;
		}
	}
}
