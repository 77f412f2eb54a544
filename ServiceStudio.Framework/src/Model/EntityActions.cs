/*
 * Defines two entity-action model objects, nested in a static partial class, that take their names
 * from the parent entity and describe their child collections to generic tree code. Both resolve
 * visitors to type-specific overloads and map a requested child type to the collections (input
 * parameters, output parameters, metadata) that may hold such children. The create action keeps
 * its own signature in step with its parent: RefreshParameters runs the base refresh, adds or
 * removes a fixed-key "Source" text input and "Id" integer output, then re-resolves their types.
 * The get action splits its visibility between ordinary referers and script-action targets using
 * IsMetaObject.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using StringUtils=BridaNia.RuntimeCommon.StringUtils;
using System.Xml.Serialization;
using System.ComponentModel;
using static ServiceStudio.Undo.Operation;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
	public static partial class EntityActions
	{
		public sealed partial class CreateEntity : EntityActions.AbstractCreateEntity, IEntityAction
		{
            /// <summary>
            /// Constant true, so CreateSignatureElements adds the Source input whenever it is
            /// missing.
            /// </summary>
            private bool ShouldHaveSourceParameter
            {
                get { return true; }
            }

            /// <summary>
            /// Makes the Id output depend on the parent: it is kept or created only while
            /// GetIdentifier returns non-null, and deleted once it returns null.
            /// </summary>
            private bool ShouldHaveIdParameter
            {
                get { return Parent.GetIdentifier() != null; }
            }

            /// <summary>
            /// Order matters: the base refresh runs first, then parameters are added or removed,
            /// and only then are types re-resolved. Existing parameters get their types only from
            /// FixSignatureElementTypes, because CreateSignatureElements sets a type only on
            /// parameters it creates.
            /// </summary>
            public override void RefreshParameters()
            {
                base.RefreshParameters();
                CreateSignatureElements();
                FixSignatureElementTypes();
            }

			/// <summary>
			/// Returns the shared singleton kind object instead of allocating one per call.
			/// </summary>
			public sealed override AbstractCreateEntityKind AbstractCreateEntityKind
			{
				get
				{
					return AbstractCreateEntityKind<CreateEntity.Kind>.Instance;
				}
			}

			/// <summary>
			/// The name is derived, not stored. For example, a parent named Customer gives
			/// "CreateCustomer". When the parent's kind has HasExtendedName, the name first passes
			/// through FixName. An empty derived name falls back to base.Name, and a missing parent
			/// gives "Unknown".
			/// </summary>
			public sealed override string Name
			{
				get
				{
					if (GetParent() != null)
                        return !(StringUtils.IsEmpty(GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name,false) : GetParent().Name)) ? "Create" + ( GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name ) : base.Name;
					return "Unknown";
				}
			}
			/// <summary>
			/// Double dispatch: passing this, typed as CreateEntity, makes overload resolution pick
			/// the visitor's CreateEntity-specific Visit.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			/// <summary>
			/// Recursive visitors get a typed enter hook, and its result controls how the traversal
			/// goes on below this node.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			/// <summary>
			/// Matching typed exit hook, called after the children have been visited.
			/// </summary>
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			/// <summary>
			/// Type here is the generic parameter, not System.Type, so typeof(Type) is the
			/// requested child type. As an iterator, the body runs lazily, only when enumerated.
			/// Comparisons are exact type equality, so a subtype of a listed type does not match
			/// and falls through to the final check.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// Variables can live in either signature collection.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield break;
				}
				else
				{
					if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
					{
						yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
						yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
						yield break;
					}
					else
					{
						// Only inputs can hold an input parameter, so the output collection is
						// left out.
						if (typeof(Type) == typeof(Interfaces.IInputParameter))
						{
							yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
							yield break;
						}
						else
						{
							// Unlike the direct variant, this includes the input and output
							// collections as well as metadata, because the answer also covers
							// descendants and not only immediate children.
							if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
							{
								yield return AbstractElementActionSignature.MetadataCollectionMetadata;
								yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
								yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
								yield break;
							}
							else
							{
								if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
								{
									yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
									yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
									yield break;
								}
								else
								{
									if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
									{
										yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
										yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
										yield break;
									}
									else
									{
										if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
										{
											yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
											yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
											yield break;
										}
										else
										{
											if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
											{
												yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
												yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
												yield break;
											}
											else
											{
												if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
												{
													yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
													yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
													yield break;
												}
												else
												{
													if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
													{
														yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
														yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
														yield break;
													}
													else
													{
														if (typeof(Type) == typeof(Interfaces.IParameter))
														{
															yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
															yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
															yield break;
														}
														else
														{
															if (typeof(Type) == typeof(Interfaces.IReferedByName))
															{
																yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																yield break;
															}
															else
															{
																if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
																{
																	yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																	yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																	yield break;
																}
																else
																{
																	if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
																	{
																		yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																		yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																		yield break;
																	}
																	else
																	{
																		if (typeof(Type) == typeof(Interfaces.IWatchable))
																		{
																			yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																			yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																			yield break;
																		}
																		else
																		{
																			// Concrete input-parameter base type: inputs only,
																			// same as the IInputParameter case.
																			if (typeof(Type) == typeof(Variables.AbstractInputParameter))
																			{
																				yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																				yield break;
																			}
																			else
																			{
																				// Concrete output-parameter base type: outputs only.
																				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
																				{
																					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																					yield break;
																				}
																				else
																				{
																					// Any type not listed reaches this check. After it
																					// returns, the sequence ends with no items, so
																					// callers see no collection that may hold the type.
																					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			/// <summary>
			/// Same mapping as GetCollectionsThatMayHaveChildrenOfType except for
			/// IIntermediateObject, which here yields only the metadata collection because only
			/// immediate children count. Type is again the generic parameter, and the matching is
			/// exact type equality.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield break;
				}
				else
				{
					if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
					{
						yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
						yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
						yield break;
					}
					else
					{
						if (typeof(Type) == typeof(Interfaces.IInputParameter))
						{
							yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
							yield break;
						}
						else
						{
							// Immediate intermediate-object children live only in metadata,
							// whereas the transitive variant also yields both parameter
							// collections.
							if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
							{
								yield return AbstractElementActionSignature.MetadataCollectionMetadata;
								yield break;
							}
							else
							{
								if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
								{
									yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
									yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
									yield break;
								}
								else
								{
									if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
									{
										yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
										yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
										yield break;
									}
									else
									{
										if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
										{
											yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
											yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
											yield break;
										}
										else
										{
											if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
											{
												yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
												yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
												yield break;
											}
											else
											{
												if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
												{
													yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
													yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
													yield break;
												}
												else
												{
													if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
													{
														yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
														yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
														yield break;
													}
													else
													{
														if (typeof(Type) == typeof(Interfaces.IParameter))
														{
															yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
															yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
															yield break;
														}
														else
														{
															if (typeof(Type) == typeof(Interfaces.IReferedByName))
															{
																yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																yield break;
															}
															else
															{
																if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
																{
																	yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																	yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																	yield break;
																}
																else
																{
																	if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
																	{
																		yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																		yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																		yield break;
																	}
																	else
																	{
																		if (typeof(Type) == typeof(Interfaces.IWatchable))
																		{
																			yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																			yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																			yield break;
																		}
																		else
																		{
																			if (typeof(Type) == typeof(Variables.AbstractInputParameter))
																			{
																				yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																				yield break;
																			}
																			else
																			{
																				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
																				{
																					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																					yield break;
																				}
																				else
																				{
																					// Unlisted types end here and produce an empty
																					// sequence once this check returns.
																					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			/// <summary>
			/// Enumeration order is fixed: inputs, outputs, then metadata. Code that walks children
			/// in this order sees parameters before metadata.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.MetadataCollectionMetadata;
					yield break;
				}
			}

			static CreateEntity()
			{
			}

			/// <summary>
			/// Casts the entity to its parent interface and chains to the model API constructor, so
			/// both paths run the same initialization.
			/// </summary>
			public CreateEntity(AbstractEntity parent): this((IParent<AbstractEntityAction>)parent)
			{
			}

			/// <summary>
			/// OnAfterInit runs while the write lock is held. The finally block releases the lock
			/// even when initialization throws, so a failed construction does not leave the lock
			/// held.
			/// </summary>
			[ModelAPIConstructor]
			public CreateEntity(IParent<AbstractEntityAction> parent): base(parent)
			{
				EnterWriteLock();
				try
				{
					this.OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-based construction skips the write lock and OnAfterInit, unlike the public
			/// parent-based constructor.
			/// </summary>
			private CreateEntity(ObjectKey key): base(key)
			{
			}

			/// <summary>
			/// Rebuilds the object from an undo stream. Like the key constructor, it does not call
			/// OnAfterInit here.
			/// </summary>
			public CreateEntity(IUndoDeserializer reader): base(reader)
			{
			}

			/// <summary>
			/// Always false, so this action is never dropped from scope, whatever the context or
			/// the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
			{
				return false;
			}

			/// <summary>
			/// Wraps this action in a scope entry bound to the given parent entry and context, for
			/// scope listings.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new EntityActions.CreateEntity.CreateEntityScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Provides a type-specific cache for this action's top-level scope entries.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new CreateEntity.CreateEntityScopeCache(this);
			}

            /// <summary>
            /// Each signature parameter is identified by a fixed local key, compared while ignoring
            /// the parent part of the key. A null lookup result means the parameter does not exist
            /// yet. The cast is a direct cast, so a child with that key but of another type throws
            /// InvalidCastException instead of being treated as missing.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                Variables.GenericInputParameter sourceParameter = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)314).ToObjectKey()));
                // Deletes only when the rule says no and the parameter exists, and creates only
                // when the rule says yes and it is missing. In any other case the existing child
                // and its settings are left alone.
                if (!ShouldHaveSourceParameter && sourceParameter != null)
                {
                    sourceParameter.Delete();
                }
                else if (ShouldHaveSourceParameter && sourceParameter == null)
                {
                    // Reusing the same fixed key is what lets later refreshes find this parameter
                    // again instead of adding a duplicate. The new input is mandatory and typed as
                    // Text through the resolver.
                    sourceParameter = new Variables.GenericInputParameter((IParent<Variables.GenericInputParameter>)this, ((LocalKeyValue)314).ToObjectKey(), "Source");
                    sourceParameter.IsMandatory = true;
                    sourceParameter.Type = ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
                }

                // Same add-or-remove pattern for the Id output under its own fixed key. Its
                // presence follows ShouldHaveIdParameter, so it appears and disappears as the
                // parent gains or loses an identifier.
                Variables.GenericOutputParameter idParameter = (Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)319).ToObjectKey()));
                if (!ShouldHaveIdParameter && idParameter != null)
                {
                    idParameter.Delete();
                }
                else if (ShouldHaveIdParameter && idParameter == null)
                {
                    // A new Id output gets an Integer type. Unlike Source, nothing is set for it
                    // beyond its name and type.
                    idParameter = new Variables.GenericOutputParameter((IParent<Variables.GenericOutputParameter>)this, ((LocalKeyValue)319).ToObjectKey(), "Id");
                    idParameter.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, ParameterTypeResolver);
                }
            }

            /// <summary>
            /// Creates nothing. It only re-resolves types through ParameterTypeResolver for
            /// parameters that already exist, so it has to follow CreateSignatureElements to cover
            /// parameters created in the same refresh. A missing parameter is skipped rather than
            /// treated as an error.
            /// </summary>
            protected override void FixSignatureElementTypes()
            {
                Variables.GenericInputParameter sourceParameter = (Variables.GenericInputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)314).ToObjectKey()));
                if (sourceParameter != null)
                {
                    sourceParameter.Type = ConstantTypeSignature.Resolve(TypeKind.Text, ParameterTypeResolver);
                }

                Variables.GenericOutputParameter idParameter = (Variables.GenericOutputParameter)DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((LocalKeyValue)319).ToObjectKey()));
                if (idParameter != null)
                {
                    idParameter.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, ParameterTypeResolver);
                }
            }
		}

		public sealed partial class GetEntity : AbstractEntityAction, IExecuteScriptActionTarget, IAction, ICallable, IObject, BridaNia.Model.IObjectSignature, IInputParametersProvider, IReferedByName, IReferedInScope, IEntityAction
		{
            /// <summary>
            /// Reported as a function unless the parent entity is a client entity.
            /// </summary>
            bool IAction.IsFunction
            {
                get { return !Parent.IsClientEntity; }
            }
			/// <summary>
			/// Meta objects are hidden from ordinary referers whatever the base rule says. Non-meta
			/// objects defer to the base rule.
			/// </summary>
			public override bool IsVisibleOnReferer(IReferer referer)
            {
                return !IsMetaObject && base.IsVisibleOnReferer(referer);
            }

            /// <summary>
            /// Same meta-object exclusion when listing actions for an action flow.
            /// </summary>
            public override bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch)
            {
                return !IsMetaObject && base.IsVisibleOnActionFlow(actionFlow, kindToMatch);
            }

            /// <summary>
            /// The script-action view is the reverse: only meta objects are visible to
            /// script-action referers, and this does not consult the base visibility rule.
            /// </summary>
            bool IExecuteScriptActionTarget.IsVisibleOnReferer(IReferer referer)
            {
                return IsMetaObject;
            }

            /// <summary>
            /// Visible on any script action flow exactly when IsMetaObject is true. The flow
            /// argument is not consulted.
            /// </summary>
            bool IExecuteScriptActionTarget.IsVisibleOnScriptActionFlow(ScriptFlows.AbstractScriptActionFlow scriptActionFlow)
            {
                return IsMetaObject;
            }

            /// <summary>
            /// All three callback names are null, so script-action targeting gets no callback
            /// predicate names from this action.
            /// </summary>
            string IExecuteScriptActionTarget.CallbackPredicateName
            {
                get { return null; }
            }

            string IExecuteScriptActionTarget.CallbackPredicateInputName
            {
                get { return null; }
            }

            string IExecuteScriptActionTarget.CallbackPredicateOutputName
            {
                get { return null; }
            }

            /// <summary>
            /// Reports no validations to script-action callers.
            /// </summary>
            bool IExecuteScriptActionTarget.HasValidations
            {
                get { return false; }
            }


			/// <summary>
			/// Shared singleton kind for this action type.
			/// </summary>
			public sealed  override AbstractEntityActionKind AbstractEntityActionKind
			{
				get
				{
					return AbstractEntityActionKind<GetEntity.Kind>.Instance;
				}
			}

			/// <summary>
			/// Same derivation as the create action but with a "Get" prefix. For example, a parent
			/// named Customer gives "GetCustomer". An empty derived name falls back to base.Name,
			/// and a missing parent gives "Unknown".
			/// </summary>
			public sealed override string Name
			{
				get
				{
					if (GetParent() != null)
						return !(StringUtils.IsEmpty(GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name)) ? "Get" + ( GetParent().AbstractObjectKind.HasExtendedName ? StringUtils.FixName(GetParent().Name, false) : GetParent().Name ) : base.Name;
					return "Unknown";
				}
			}
			/// <summary>
			/// Double dispatch to the visitor's GetEntity-specific overload.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			/// <summary>
			/// Same type-to-collection mapping as the create action's transitive variant.
			/// IIntermediateObject yields metadata, inputs and outputs. Input types yield inputs
			/// only, and AbstractOutputParameter yields outputs only. Matching is exact type
			/// equality on the generic parameter Type.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
					yield break;
				}
				else
				{
					if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
					{
						yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
						yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
						yield break;
					}
					else
					{
						if (typeof(Type) == typeof(Interfaces.IInputParameter))
						{
							yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
							yield break;
						}
						else
						{
							if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
							{
								// Descendants are included here, so the parameter collections are
								// listed along with metadata.
								yield return AbstractElementActionSignature.MetadataCollectionMetadata;
								yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
								yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
								yield break;
							}
							else
							{
								if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
								{
									yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
									yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
									yield break;
								}
								else
								{
									if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
									{
										yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
										yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
										yield break;
									}
									else
									{
										if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
										{
											yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
											yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
											yield break;
										}
										else
										{
											if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
											{
												yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
												yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
												yield break;
											}
											else
											{
												if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
												{
													yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
													yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
													yield break;
												}
												else
												{
													if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
													{
														yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
														yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
														yield break;
													}
													else
													{
														if (typeof(Type) == typeof(Interfaces.IParameter))
														{
															yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
															yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
															yield break;
														}
														else
														{
															if (typeof(Type) == typeof(Interfaces.IReferedByName))
															{
																yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																yield break;
															}
															else
															{
																if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
																{
																	yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																	yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																	yield break;
																}
																else
																{
																	if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
																	{
																		yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																		yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																		yield break;
																	}
																	else
																	{
																		if (typeof(Type) == typeof(Interfaces.IWatchable))
																		{
																			yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																			yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																			yield break;
																		}
																		else
																		{
																			if (typeof(Type) == typeof(Variables.AbstractInputParameter))
																			{
																				yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
																				yield break;
																			}
																			else
																			{
																				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
																				{
																					yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
																					yield break;
																				}
																				else
																				{
																					// Unlisted types reach this check, and after it the
																					// enumeration ends with no items.
																					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
