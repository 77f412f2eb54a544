namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Model.Interfaces;
    using System.Diagnostics.CodeAnalysis;
    using ServiceStudio.Common;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Scope;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Commands;
    using C5;
    using ServiceStudio.WeakReferences;
    
    
                }
            }

            // CollectionMetadata holders for the children collections of this entity
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = CollectionMetadata.NewReflectedChildCollection(new BridaNia.Serialization.StaticString("ChildWidgets"), ServiceStudio.Reflection.Misc.GetType<WebWidgets.AbstractReferenceTopLevelWidget>(), ((Func<WebWidgets.ReferenceIfBranch,ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>)((obj) => { return obj._childWidgets; })), ((Action<WebWidgets.ReferenceIfBranch,ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>)((obj, val) => { obj._childWidgets = val; })), ((x) => { return x.FromSystemStructure; }));

            /// <summary>
            /// Scope cache for a branch: to the entries of the base widget it adds the branch's
            /// child widgets, so names declared inside the branch can be resolved.
            /// </summary>
                }
                
                protected override void AddEntries() {
                    // The base entries are added first so that the child widgets come after them.
                    base.AddEntries();
                    AddChild(this.Owner.ChildWidgets);
                }
            }

            /// <summary>
            /// Scope entry for a branch. It adds no entries of its own and exists so that
            /// CreateScope can return a type specific to branches.
            /// </summary>
                }
            }
            
            // PropertyMetadata holders for the properties of this entity
            public static new class __PROPERTY {
                /// <summary>
                /// CustomStyle uses the metadata of AbstractWidget itself, so a branch and other
                /// widgets share the same serialized name.
                /// </summary>
                public static readonly PropertyMetadata CustomStyle = AbstractWidget.__PROPERTY.CustomStyle;

                /// <summary>
                /// The names written for every branch: CustomStyle and Description.
                /// </summary>
                public static readonly BridaNia.Serialization.StaticString[] CommonSerializedPropertyNames = new BridaNia.Serialization.StaticString[] {
                        CustomStyle.SerializedName,
                        global::ServiceStudio.Model.AbstractObject.__PROPERTY.Description.SerializedName};
            }
            
            // Override CreateKindInstance
            public override AbstractObjectKind CreateKindInstance() {
                return new WebWidgets.ReferenceIfBranch.Kind();
            }
            
            // Override CollectionsMetadata
                // Check nothing if no generics are involved
            }
            
            // Override SerializedType
            protected override string SerializedType {
                get {
                    return "WebWidgets.ReferenceIfBranch";
                }
            }
            
            // Override CreateScope
            internal override ScopeEntry CreateScope(ScopeEntry parent, AbstractObject context) {
                return new ReferenceIfBranchScopeEntry(parent, context, this);
            }
            
            // Override GetHelpId
            protected override int GetHelpId(ObjectReferenceBase obj) {
                // Every branch reports the same help id taken from its kind (17088), whatever
                // object is asked about.
                return WebWidgets.ReferenceIfBranch.Kind.Instance.HelpId;
            }
        }
    }
}
