/*
 * Defines the kind object for activity output parameters: its display and documentation names,
 * which parent activity kinds may hold one, and how a sibling output parameter is created beside
 * an existing one. A conversion class names the source and target kinds for turning an activity
 * output into a reference activity output. The scope cache and scope entry parts only retype Owner
 * to ActivityOutput.
 */
namespace ServiceStudio.Model {
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio;
    using BridaNia.Internal.Db;
    using ServiceStudio.Model;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.RuntimeCommon;

    public static partial class Variables {

        public sealed partial class ActivityOutput  : AbstractActivityOutput {

            #region Static Methods
            public sealed partial class Kind  : AbstractActivityOutputKind<ActivityOutput.Kind>, global::ServiceStudio.Model.Interfaces.IHasSiblingCreationCommandKind {

                public override string DisplayName {
                    get {
                        // Label shown to users; unlike DocName, it contains a space.
                        return "Output Parameter";
                    }
                }
                
                #region Methods
                public AbstractObject CreateSibling(AbstractObject obj) {
                    // Checks through MustBe that obj belongs to this kind before its parent is
                    // reused.
                    obj.AbstractObjectKind.MustBe(this);
                    // The new output gets obj's parent and a null name. The cast requires that
                    // parent to implement IParent<ActivityOutput>, otherwise an
                    // InvalidCastException is thrown.
                    var newObject = new Variables.ActivityOutput(parent: (ServiceStudio.Model.Interfaces.IParent<ActivityOutput>)obj.GetParent(), name: null);
                    // Runs the after-creation hook on the new object before it is returned.
                    OnAfterCreateSibling(newObject);
                    return newObject;
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both tests must pass: the base check, and a parent kind equal to one of four
                    // process activity kinds (Activity, HumanActivity, WaitActivity,
                    // ConditionalStart). For example, a HumanActivity parent passes the second
                    // test, while any other parent kind fails it.
                    return BaseIsAllowedInKind(parentKind) && ((parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.Activity.Kind>.Instance) || (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance) || (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.WaitActivity.Kind>.Instance) || (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.ConditionalStart.Kind>.Instance));
                }

                public override string DocName {
                    get {
                        return "OutputParameter";
                    }
                }

                public override bool DocSummary {
                    get {
                        return true;
                    }
                }

                public override bool HasSiblingCreationCommand {
                    get {
                        // True, matching CreateSibling above, which this kind provides through
                        // IHasSiblingCreationCommandKind.
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass  {
                    get  {
                        // Classifies this element as an activity output parameter in the BridaNia
                        // model.
                        return BridaNia.Model.Implementation.SoftwareUnitClass.ActivityOutputParameter;
                    }
                }
                #endregion


                #region Properties
                #endregion

                #region Constructors
                public Kind() {
                }

                #endregion

            }
            #endregion
            /// <summary>
            /// Passes itself as its base's generic argument, so the base can refer to this concrete
            /// conversion type; only the source and target kinds are supplied here.
            /// </summary>
            public sealed class FromActivityOutputToReferenceActivityOutputConversion : ServiceStudio.Import.FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<Variables.ActivityOutput.FromActivityOutputToReferenceActivityOutputConversion> {
                
                #region Properties
                
                public override AbstractObjectKind SourceKind {
                    get {
                        return Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance;
                    }
                }
                
                public override AbstractObjectKind TargetKind {
                    get {
                        // The target is the reference activity output kind, the counterpart of the
                        // source kind above.
                        return Variables.AbstractActivityOutputKind<Variables.ReferenceActivityOutput.Kind>.Instance;
                    }
                }
                
                #endregion
            }
            
            #region ScopeCache classes
            private partial class ActivityOutputScopeCache : AbstractActivityOutputScopeCache {
                
                /// <summary>
                /// Retypes the inherited owner as ActivityOutput, hiding the base Owner.
                /// </summary>
                private new ActivityOutput Owner { get { return (ActivityOutput)owner; } }
            }
            #endregion
            #region ScopeEntry classes
            private partial class ActivityOutputScopeEntry : AbstractActivityOutputScopeEntry {
                
                /// <summary>
                /// Same retyping for the scope entry, read from OwnerObject instead of the owner
                /// field.
                /// </summary>
                private new ActivityOutput Owner { get { return (ActivityOutput)OwnerObject; } }
            }
            #endregion
                }
        }
    }
