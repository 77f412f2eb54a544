/*
 * Counts Expression software units while an expression tree is visited: for each function call
 * that resolves to an object, outside expressions whose direct parent is a
 * DataSetImplicitParameter, the visitor reports an Expression unit to the SoftwareUnitsManager it
 * was built with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

using CTypeKind = BridaNia.Model.Implementation.Signatures.CompoundTypeKind;

namespace ServiceStudio.Model {
    public sealed partial class ESpace {

        private sealed partial class SignatureManager {

        }

        private sealed partial class SoftwareUnitsManager {
            private sealed partial class ExpressionSUVisitor : ExpressionElementVisitor {
                /// <summary>
                /// Every qualifying call found by this visitor is reported to this manager.
                /// </summary>
                public ExpressionSUVisitor(SoftwareUnitsManager manager) {
                    this.manager = manager;
                }

                public override VisitorResult OnEnter(CallFunction element) {
                    global::ServiceStudio.Expressions.ParsedExpression expression = element.OwnerExpression;
                    // Unresolved calls, with a null ReferedObject, add nothing, and the
                    // short-circuit skips the parent lookup for them.
                    if ((element.ReferedObject != null) &&
                        !(expression.GetParent() is DataSetImplicitParameter)) {
                        // Called once per qualifying call, so an expression with three resolved
                        // calls reports three times.
                        manager.Add(SoftwareUnitClass.Expression);
                    }
                    // Returning the base result leaves the choice of whether to visit child
                    // elements to the base visitor.
                    return base.OnEnter(element);
                }
            }

        }

        public partial class ToolbarCache<DesiredType> where DesiredType : class, Interfaces.IObject {
        }

    }
}
