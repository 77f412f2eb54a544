/*
 * Resolves a drop onto an object by working through its default property. If that property is a
 * by-name reference that is writable and the target allows such drops, an UpdateReferenceAction is
 * handed to the property, which calls back with its concrete type so the owner's
 * TryUpdateReference can run typed. If instead the target is a node with an expression default
 * property, a dragged scoped or global variable that passes scope and type checks has its name
 * written as the expression. Otherwise the reference update is redirected to an intermediate
 * child's default property. TestOnly drops compute the same result without writing, and a null
 * result falls back to the base handler.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop {
    public sealed class DefaultPropertyDropHandler: OverDropTargetAbstractDropHandler<DefaultPropertyDropHandler, AbstractObject> {
        /// <summary>
        /// Result stays null unless a reference update produces one; the variable branches return
        /// directly instead.
        /// </summary>
        protected override DropResult Handle(AbstractObject dropTarget, DropParameters dropParameters) {
            DropResult result = null;
            // Only copy-or-create drops are handled here; any other allowed drop type goes
            // straight to base handling at the end.
            if(AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes)) {
                IReferedByNamePropertyDescriptor prop = dropTarget.DefaultProperty as IReferedByNamePropertyDescriptor;
                if (prop != null && !prop.AsPropertyDescriptor.IsReadOnly(dropTarget) && dropTarget.AllowsDropsToSetDefaultProperty()) { //If Read-Only, do as if did not have property
                    UpdateReferenceAction action = new UpdateReferenceAction(dropParameters.DropTargetPresenter, this, prop.AsPropertyDescriptor, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly);
                    // Execute calls back into UpdateReferenceAction.Execute with the property's
                    // type, which stores the outcome in action.Result; null means the update did
                    // not apply.
                    prop.Execute(action);
                    result = action.Result;
                    if (result != null) {
                        // Copies every field of the action's result and sets the property
                        // descriptor as the last argument.
                        result = new DropResult(result.Feedback, result.NewOrUpdatedObjectKinds, result.NewOrUpdatedObjects, result.AllowReorder, result.TextSelection, prop.AsPropertyDescriptor);
                    }
                } else {
                    PropertyDescriptor targetProp = dropTarget.DefaultProperty;
                    IExpressionPropertyDescriptor expressionProp = targetProp as IExpressionPropertyDescriptor;
                    // Any other target with an expression default property, or a node without one,
                    // skips straight to the placeholder branch.
                    if (expressionProp != null && dropTarget is AbstractNode) {
                        AbstractScopedVariable variable = dropParameters.ObjectBeingDragged as AbstractScopedVariable;
                        if (variable != null) {
                            // The target's parent must be the variable's parent or lie below it,
                            // and the variable's type must match what the expression requires.
                            if ((dropTarget.GetParent() == variable.GetParent() || dropTarget.GetParent().IsChildOf(variable.GetParent())) &&
                                dropTarget.GetRequiredExpressionTypes(expressionProp).Matches(new ExpressionTypeReference(variable.VariableType))
                                ) {
                                //Drop attribute variable on a default expression (to set its name as the expressions value)
                                string variableExpressionString = variable.Name;
                                // With TestOnly the expression is left unchanged, but the same
                                // result is still returned.
                                if (!dropParameters.TestOnly) {
                                    targetProp.SetValue(dropTarget, variableExpressionString);
                                }
                                // The text selection spans the whole inserted name, so a variable
                                // named "Count" gives TextSelection(0, 5); reordering is not
                                // allowed.
                                return new DropResult(
                                    new DropFeedback(DropType.LinkUpdate, variable.Icon, variableExpressionString),
                                    dropTarget.AbstractObjectKind,
                                    dropTarget,
                                    false,
                                    new TextSelection(0, variableExpressionString.Length),
                                    targetProp
                                );
                            }
                        } else {
                            AbstractGlobalVariable globalVar = dropParameters.ObjectBeingDragged as AbstractGlobalVariable;
                            // Global variables are checked by owning eSpace instead of by parent,
                            // plus the same type match.
                            if (globalVar != null &&
                                dropTarget.OwnerESpace == globalVar.OwnerESpace &&
                                dropTarget.GetRequiredExpressionTypes(expressionProp).Matches(new ExpressionTypeReference(globalVar.VariableType))
                                ) {
                                //Drop attribute variable on a default expression (to set its name as the expressions value)
                                //we need the fully qualified names here as things like DataSubset1.StartRecordIndex can clash with local variables from a screen (CurrentRecordIndex!=DataSubset1.CurrentRecordIndex)
                                var globalExpressionString = globalVar.GetNameUsedInReference(dropTarget);
                                if (!dropParameters.TestOnly) {
                                    dropTarget.DefaultProperty.SetValue(dropTarget, globalExpressionString);
                                }
                                return new DropResult(
                                    new DropFeedback(DropType.LinkUpdate, globalVar.Icon, globalExpressionString),
                                    dropTarget.AbstractObjectKind,
                                    dropTarget,
                                    false,
                                    new TextSelection(0, globalExpressionString.Length),
                                    dropTarget.DefaultProperty
                                );
                            }
                        }
                    } else {
                        // The placeholder is whatever FirstIfSingleOrDefault returns for the
                        // target's direct intermediate children; null skips this branch.
                        IIntermediateObject placeholder = dropTarget.GetDirectChildrenOfType<IIntermediateObject>().FirstIfSingleOrDefault<IIntermediateObject>();
                        if (placeholder != null) {
                            prop = placeholder.AsAbstractObject.DefaultProperty as IReferedByNamePropertyDescriptor;
                            if (prop != null) {
                                // Same update as the first branch, but applied to the placeholder
                                // object and its own default property.
                                UpdateReferenceAction action = new UpdateReferenceAction(dropParameters.DropTargetPresenter, this, prop.AsPropertyDescriptor, placeholder.AsAbstractObject, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly);
                                prop.Execute(action);
                                result = action.Result;
                                if (result != null) {
                                    result = new DropResult(result.Feedback, result.NewOrUpdatedObjectKinds, result.NewOrUpdatedObjects, result.AllowReorder, result.TextSelection, prop.AsPropertyDescriptor);
                                }
                            }
                        }

                    }
                }
            }
            // Reached with null when the drop type was not allowed, no branch applied, or a
            // variable failed its checks.
            return result ?? base.BaseHandle(dropTarget, dropParameters);
        }

        /// <summary>
        /// Holds every drop argument so the generic TryUpdateReference call can be made once the
        /// property supplies its type.
        /// </summary>
        private sealed class UpdateReferenceAction : ITypedObjectAction {
            /// <summary>
            /// Written by Execute and read by Handle right after prop.Execute returns.
            /// </summary>
            public DropResult Result;
            private readonly IPresenter targetPresenter;
            private readonly DefaultPropertyDropHandler owner;
            private readonly PropertyDescriptor prop;
            private readonly AbstractObject dropTarget;
            private readonly IDraggableObject objectBeingDragged;
            private readonly AllowedDropTypes allowedDropTypes;
            private readonly bool testOnly;

            public UpdateReferenceAction(IPresenter targetPresenter, DefaultPropertyDropHandler owner, PropertyDescriptor prop, AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly) {
                this.targetPresenter = targetPresenter;
                this.owner = owner;
                this.prop = prop;
                this.dropTarget = dropTarget;
                this.objectBeingDragged = objectBeingDragged;
                this.allowedDropTypes = allowedDropTypes;
                this.testOnly = testOnly;
            }

            public void Execute<PropType>() where PropType : class, IObject {
                // The setter and conversion lambdas forward to the stored descriptor, so
                // TryUpdateReference writes and validates through that property.
                this.Result = owner.TryUpdateReference<PropType, IObject>(this.dropTarget, this.objectBeingDragged,
                                                                this.allowedDropTypes, this.testOnly, (obj, value) => this.prop.SetValue(obj, value), (obj, value) => this.prop.CanConvertToModel(obj, value));
            }
        }
    }
}
