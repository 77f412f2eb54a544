/*
 * Exposes four expression-valued properties of a human activity node (User, InboxLabel, DueDate
 * and ActivationInstant) and wires them into the base class's generic expression-collection hooks.
 * Every hook reads the descriptor from the expression's AssociatedProperty and compares it with
 * the four property descriptors in the same fixed order. Anything that matches none of them is
 * handed to the base implementation. Adding and removing a child expression go through the typed
 * setters with SetReason.PropertyChanged, so both follow the same path as any other property
 * change. Required types are chosen per property first and then passed through a private override,
 * which can replace the choice.
 */
namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class HumanActivity : ProcessNodes.AbstractNamedProcessActivity, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Processes.Nodes.IProcessNode, BridaNia.Model.Processes.Nodes.IProcessNodeSignature, BridaNia.Model.Processes.Nodes.IHumanActivityNode, BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature, BridaNia.Model.IShareable<BridaNia.Model.Processes.Nodes.IHumanActivityNode, BridaNia.Model.Processes.Nodes.IHumanActivityNodeSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.API.V1.ITriggerWithFiltersOwner, ServiceStudio.Model.API.V1.ITriggerOwner, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IEventConsumer, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer {
            // Passes the raw text and the User descriptor to the shared static
            // AbstractExpression.SetExpression; the three string setters below do the same with
            // their own descriptors, so text for all four properties reaches the stored expression
            // through one routine.
            public void SetUser(string value) {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this,UserPropertyDescriptor,value);
            }
            public ServiceStudio.Expressions.AbstractExpression InboxLabel => _inboxLabel;
            // Partial hook with no body here; if it is never implemented, calls to it do nothing.
            partial void OnInboxLabelSet(ServiceStudio.Expressions.AbstractExpression newValue,SetReason reason);

            public void SetInboxLabel(string value) {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this,InboxLabelPropertyDescriptor,value);
            }

            public ServiceStudio.Expressions.AbstractExpression DueDate => _dueDate;
            partial void OnDueDateSet(ServiceStudio.Expressions.AbstractExpression newValue,SetReason reason);

            public void SetDueDate(string value) {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this,DueDatePropertyDescriptor,value);
            }

            public ServiceStudio.Expressions.AbstractExpression ActivationInstant => _activationInstant;
            partial void OnActivationInstantSet(ServiceStudio.Expressions.AbstractExpression newValue,SetReason reason);

            public void SetActivationInstant(string value) {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this,ActivationInstantPropertyDescriptor,value);
            }

            // Yields exactly these four entries, always in this order; the override does not call
            // base, so none of the base class's expression collections are listed here.
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return UserCollectionMetadata;

                    yield return InboxLabelCollectionMetadata;

                    yield return DueDateCollectionMetadata;

                    yield return ActivationInstantCollectionMetadata;
                }
            }

            // Matches the index against each property's CollectionIndex in turn and returns the
            // field for the first match; an index that matches none of the four is resolved by the
            // base class.
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
                if(expressionIndex==UserPropertyDescriptor.CollectionIndex)
                    return User;

                if(expressionIndex==InboxLabelPropertyDescriptor.CollectionIndex)
                    return InboxLabel;

                if(expressionIndex==DueDatePropertyDescriptor.CollectionIndex)
                    return DueDate;

                if(expressionIndex==ActivationInstantPropertyDescriptor.CollectionIndex)
                    return ActivationInstant;


                return base.GetExpression(expressionIndex);
            }

            // Routes a child expression into its slot by the descriptor of its associated
            // property; a child for any other property is forwarded to base.AddExpression.
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
                var property=child.AssociatedProperty.AsPropertyDescriptor;
                if(property==UserPropertyDescriptor) {
                    // Debug guard that the slot is still empty, so an add does not silently
                    // overwrite an expression that is already attached.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(User);
                    SetUser(child,SetReason.PropertyChanged);
                    // Runs only after the setter has stored the child, so code reached from this
                    // notification finds the new expression already in place; the same
                    // set-then-notify order is repeated in each branch below.
                    OnAfterChildAdded(child);
                    return;
                }

                if(property==InboxLabelPropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(InboxLabel);
                    SetInboxLabel(child,SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                if(property==DueDatePropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(DueDate);
                    SetDueDate(child,SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                if(property==ActivationInstantPropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(ActivationInstant);
                    SetActivationInstant(child,SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                base.AddExpression(child);
            }

            // Mirror of AddExpression: it clears the matching slot by setting null through the
            // typed setter, and it issues no notification like OnAfterChildAdded.
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
                var property=child.AssociatedProperty.AsPropertyDescriptor;
                if(property==UserPropertyDescriptor) {
                    // Debug guard that the slot holds an expression before it is cleared, which
                    // catches a removal with no matching add.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(User);
                    SetUser((ServiceStudio.Expressions.AbstractExpression)null,SetReason.PropertyChanged);
                    return;
                }

                if(property==InboxLabelPropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(InboxLabel);
                    SetInboxLabel((ServiceStudio.Expressions.AbstractExpression)null,SetReason.PropertyChanged);
                    return;
                }

                if(property==DueDatePropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(DueDate);
                    SetDueDate((ServiceStudio.Expressions.AbstractExpression)null,SetReason.PropertyChanged);
                    return;
                }

                if(property==ActivationInstantPropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(ActivationInstant);
                    SetActivationInstant((ServiceStudio.Expressions.AbstractExpression)null,SetReason.PropertyChanged);
                    return;
                }

                base.RemoveExpression(child);
            }

            // Maps a child expression to the collection metadata of its property, using the same
            // comparison order as the hooks above; unmatched children fall through to the base
            // class.
            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
                var property=child.AssociatedProperty.AsPropertyDescriptor;
                if(property==UserPropertyDescriptor)
                    return UserCollectionMetadata;

                if(property==InboxLabelPropertyDescriptor)
                    return InboxLabelCollectionMetadata;

                if(property==DueDatePropertyDescriptor)
                    return DueDateCollectionMetadata;

                if(property==ActivationInstantPropertyDescriptor)
                    return ActivationInstantCollectionMetadata;


                return base.GetExpressionCollectionId(child);
            }

            // Runs after the main selection for every property but changes the result only for
            // User; it replaces it with a one-element type list holding the user-identifier
            // constant type, resolved against OwnerESpace.
            private void GetRequiredExpressionTypesOverride(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty,ref ServiceStudio.Expressions.RequiredTypes result) {
                if(exprProperty==UserPropertyDescriptor) {
                    result=new ServiceStudio.Expressions.RequiredTypes(new AbstractType[] { ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.UserId,OwnerESpace) });
                }
            }

            // Chooses the types an expression for a property must evaluate to. For example,
            // DueDate yields DateTime in OwnerESpace, and the override leaves it unchanged. User
            // first gets RequiredTypes.Any and is then narrowed to the user-identifier type, so
            // callers never see Any for User.
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
                // The descriptor is unwrapped so the comparisons below use the same descriptor
                // objects as the other hooks.
                var property=exprProperty.AsPropertyDescriptor;
                ServiceStudio.Expressions.RequiredTypes result;
                if(property==UserPropertyDescriptor) {
                    result=ServiceStudio.Expressions.RequiredTypes.Any;
                } else if(property==InboxLabelPropertyDescriptor) {
                    // InboxLabel must be Text; DueDate and ActivationInstant below both require
                    // DateTime.
                    result=new ServiceStudio.Expressions.RequiredTypes(OwnerESpace,BridaNia.RuntimeCommon.TypeKind.Text);
                } else if(property==DueDatePropertyDescriptor) {
                    result=new ServiceStudio.Expressions.RequiredTypes(OwnerESpace,BridaNia.RuntimeCommon.TypeKind.DateTime);
                } else if(property==ActivationInstantPropertyDescriptor) {
                    result=new ServiceStudio.Expressions.RequiredTypes(OwnerESpace,BridaNia.RuntimeCommon.TypeKind.DateTime);
                } else {
                    // Properties other than these four take the base class's answer, which still
                    // passes through the override below.
                    result=base.GetRequiredExpressionTypes(exprProperty);
                }
                // Must come after the if/else chain, because the override only reads result and
                // replaces it; called earlier, its User value would be overwritten by Any.
                GetRequiredExpressionTypesOverride(exprProperty,ref result);
                return result;
            }

            // Default values for the event trigger and skippable settings: the trigger defaults to
            // Immediate and skippable defaults to false.
            public BridaNia.Model.Implementation.Enumerations.Trigger EventTriggerDefaultValue => BridaNia.Model.Implementation.Enumerations.Trigger.Immediate;
            public bool SkippableDefaultValue => false;
        }
    }
}
