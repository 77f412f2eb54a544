/*
 * Gives two system server actions their model behaviour. In OnDeliveryReport,
 * FixSignatureElementTypes finds each input parameter among the action's direct children by a
 * fixed local key. It then gives that parameter a constant type signature resolved through
 * ParameterTypeResolver. OnMobileOriginatedMessage reports its kind and name, and it routes
 * visitors to the overloads written for its own type: Accept does this for a plain Visitor, and
 * the enter and exit hooks do it for a RecursiveVisitor. The two classes share no state, and each
 * works only on its own instance and children.
 */
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
namespace ServiceStudio.Model {
    public static partial class SystemActions {
        public sealed partial class OnDeliveryReport : Flows.AbstractSystemServerAction {
            /// <summary>
            /// Sets the types of 15 input parameters: two Structure, two DateTime and eleven Text.
            /// Each statement handles a different key, so no statement depends on another's result,
            /// and their order can change without effect.
            /// </summary>
            protected override void FixSignatureElementTypes() {
                // Compares each direct child's key with local key 339 while ignoring its parent,
                // and casts the match to a generic input parameter. The default of a reference
                // type is null, so when no child comes back the Type assignment is skipped. A
                // child of another type would make the explicit cast throw.
                Variables.GenericInputParameter VC_0 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)339).ToObjectKey())))); if (VC_0 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_0.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Structure, ParameterTypeResolver);
                // Same lookup for key 328, which also resolves to a Structure type.
                Variables.GenericInputParameter VC_1 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)328).ToObjectKey())))); if (VC_1 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_1.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Structure, ParameterTypeResolver);
                // Key 336 gets a DateTime signature instead of a Structure or Text one.
                Variables.GenericInputParameter VC_2 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)336).ToObjectKey())))); if (VC_2 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_2.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.DateTime, ParameterTypeResolver);
                // From here on, most keys resolve to Text. For example, key 333 gets TypeKind.Text
                // passed to Resolve together with this action's ParameterTypeResolver.
                Variables.GenericInputParameter VC_3 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)333).ToObjectKey())))); if (VC_3 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_3.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_4 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)329).ToObjectKey())))); if (VC_4 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_4.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_5 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)332).ToObjectKey())))); if (VC_5 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_5.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                // Key 327 is the second and last parameter resolved as DateTime.
                Variables.GenericInputParameter VC_6 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)327).ToObjectKey())))); if (VC_6 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_6.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.DateTime, ParameterTypeResolver);
                // Keys 331 through 326 in the remaining statements are all resolved as Text.
                Variables.GenericInputParameter VC_7 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)331).ToObjectKey())))); if (VC_7 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_7.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_8 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)323).ToObjectKey())))); if (VC_8 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_8.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_9 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)330).ToObjectKey())))); if (VC_9 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_9.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_10 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)321).ToObjectKey())))); if (VC_10 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_10.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_11 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)322).ToObjectKey())))); if (VC_11 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_11.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_12 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)324).ToObjectKey())))); if (VC_12 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_12.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                Variables.GenericInputParameter VC_13 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)325).ToObjectKey())))); if (VC_13 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_13.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
                // Last lookup, for key 326. Parameters this method does not list keep whatever
                // Type they already had.
                Variables.GenericInputParameter VC_14 = ((Variables.GenericInputParameter)(DirectChildren.FirstIfSingleOrDefault(c => c.Key.EqualsIgnoringParent(((BridaNia.ObjectKeys.LocalKeyValue)326).ToObjectKey())))); if (VC_14 != ((Variables.GenericInputParameter)(default(AbstractObject)))) VC_14.Type = ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
            }
        }
        public sealed partial class OnMobileOriginatedMessage : Flows.AbstractSystemServerAction {
            /// <summary>
            /// Returns the shared Instance of the generic kind closed over this class's nested Kind
            /// type, so every OnMobileOriginatedMessage reports the same kind object.
            /// </summary>
            public sealed override Flows.AbstractSystemServerActionKind AbstractSystemServerActionKind { get { return Flows.AbstractSystemServerActionKind<SystemActions.OnMobileOriginatedMessage.Kind>.Instance; } }
            /// <summary>
            /// The name is a fixed literal rather than a stored field, so it cannot differ between
            /// instances.
            /// </summary>
            public sealed override string Name {
                get {
                    return "OnMobileOriginatedMessage";
                }
            }
            /// <summary>
            /// DebuggerNonUserCode lets a debugger step over these dispatch methods.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                // Double dispatch: because this has the static type OnMobileOriginatedMessage, the
                // call binds to the visitor overload for this class.
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                // The VisitorResult from OnEnter is handed back to the recursive visitor's base
                // logic, which decides what happens next in the walk.
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                // Exit hook that pairs with OnEnter above. It gives the visitor the same typed
                // instance and returns nothing.
                visitor.OnExit(this);
            }
        }
    }
}
