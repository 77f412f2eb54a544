/*
 * Supplies undo inverses and filtered views for the nested managers of ESpace. Each signature
 * collection exposes the entries of the shared signaturesCache in one state: the valid view yields
 * key-to-info pairs, and the invalid and not-needed views yield keys or compound keys. Add and
 * remove operations come in pairs, and each builds its opposite, so undoing one runs the other and
 * the pair can flip back and forth. The upgrader visitor flattens each parsed expression and calls
 * Rebind on it when a by-name reference displays Current or CurrentRowNumber.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using global::ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using global::ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using BridaNia.Communication.Identity;
using BridaNia.Internal.Db;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, ServiceStudio.PluginAPI.Model.IEspace,
        ICommandTarget, IImportTarget, IPasteTarget, IDropTarget,
        ICompoundDataTypeProvider,
        ITopLevelReferenceableElementParent,
        IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon,
        IObjectWithTopLevelJsController,
        IObjectWithJsController,
        IObjectWithJsModule,
        IObjectWithTopLevelJsModel,
        IObjectWithJsModel,
        IObjectWithServerSideController,
        IObjectWithScriptDependencies,
        IObjectWithClientEntities,
        IObjectWithClientVariables,
        IObjectWithWritableName,
        IObjectWithEntities
    {
        private sealed partial class SignatureManager
        {
            private sealed partial class ValidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                public IEnumerator<KeyValuePair<ObjectKey, SignatureInfo>> GetEnumerator()
                {
                    // Copies the filtered entries into a new dictionary before enumerating, so the
                    // caller walks a snapshot taken at this call. Each Valid entry yields only its
                    // Info, not the whole cache value.
                    return signaturesCache.Where(entry => entry.Value.State == SignatureState.Valid)
                                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Info).GetEnumerator();
                }

                public IEnumerable<ObjectKey> Keys
                {
                    get
                    {
                        // Unlike GetEnumerator this is lazy. The filter runs each time the
                        // sequence is enumerated, so it reflects the cache at that moment and two
                        // passes can differ.
                        return signaturesCache.Where(entry => entry.Value.State == SignatureState.Valid)
                                    .Select(entry => entry.Key);
                    }
                }
            }

            public partial class InvalidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                public IEnumerable<CompoundKey> CompoundKeys
                {
                    get
                    {
                        // Yields the compound key stored inside each Invalid entry rather than the
                        // cache key. It is lazy, like Keys below, so it follows later cache
                        // changes.
                        return signaturesCache.Where(entry => entry.Value.State == SignatureState.Invalid)
                                    .Select(entry => entry.Value.CompoundKey);
                    }
                }

                public IEnumerable<ObjectKey> Keys
                {
                    get
                    {
                        return signaturesCache.Where(entry => entry.Value.State == SignatureState.Invalid)
                                    .Select(entry => entry.Key);
                    }
                }
            }

            public partial class NotNeededSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                public IEnumerable<CompoundKey> CompoundKeys
                {
                    get
                    {
                        // Same shape as the invalid view, filtered on NotNeeded instead. An entry
                        // changing state moves it between these views on the next enumeration.
                        return signaturesCache.Where(entry => entry.Value.State == SignatureState.NotNeeded)
                                    .Select(entry => entry.Value.CompoundKey);
                    }
                }

                public IEnumerable<ObjectKey> Keys
                {
                    get
                    {
                        return signaturesCache.Where(entry => entry.Value.State == SignatureState.NotNeeded)
                                    .Select(entry => entry.Key);
                    }
                }
            }

            private sealed partial class AddSignatureOperation : Operation
            {
            }

            private sealed partial class RemoveSignatureOperation : Operation
            {
            }

            private sealed partial class InvalidateSignatureOperation : InvalidateCacheOperation
            {
            }

            private sealed partial class SignatureSerializer : BaseXmlSerializer
            {
            }
        }

        private sealed partial class CompilationUnitsManager
        {
            private partial class AddCompilationUnitOperation : Operation
            {
            }

            private partial class RemoveCompilationUnitOperation : Operation
            {
            }
        }

#pragma warning disable 0659
        public sealed partial class LicensedFeaturesManager
        {
            private partial class AddLicensedFeatureOperation : Operation
            {
                internal AbstractObject obj;
                internal LicensedFeaturesManager licensedFeaturesManager;
                internal BridaNia.Model.Implementation.Oml.LicensedFeatureClass licensedFeature;
                /// <summary>
                /// Undoing an add removes the same feature from the same object through the same
                /// manager. Each call builds a new inverse rather than reusing one.
                /// </summary>
                public override Operation GetInverse() => new RemoveLicensedFeatureOperation(licensedFeaturesManager, licensedFeature, obj);
            }

            private partial class RemoveLicensedFeatureOperation : Operation
            {
                internal AbstractObject obj;
                internal LicensedFeaturesManager licensedFeaturesManager;
                internal BridaNia.Model.Implementation.Oml.LicensedFeatureClass licensedFeature;
                /// <summary>
                /// Mirror of the add's inverse. Undoing a removal puts the same feature back on the
                /// same object, so add and remove can alternate indefinitely.
                /// </summary>
                public override Operation GetInverse() => new AddLicensedFeatureOperation(licensedFeaturesManager, licensedFeature, obj);
            }
        }
#pragma warning restore 0659

        private sealed partial class LostTranslationsManager
        {
            private partial class TranslatedResource : IXmlSerializable
            {
            }

            private partial class RegisterOperation : Operation
            {
                /// <summary>
                /// GetValue is read when the inverse is built, so the unregister carries the key as
                /// it stands at that moment, not when it later runs.
                /// </summary>
                public override Operation GetInverse() => new UnregisterOperation(lostTranslationsManager, translationKey.GetValue());
            }

            private partial class UnregisterOperation : Operation
            {
                /// <summary>
                /// The inverse re-registers using the key read from the stored resource at build
                /// time. Only that key is passed on, not the resource object.
                /// </summary>
                public override Operation GetInverse() => new RegisterOperation(lostTranslationsManager, translatedResource.GetValue().TranslationKey);
            }
        }

        private sealed partial class RebindManager
        {
            private partial class AddListenerOperation : Operation
            {
                /// <summary>
                /// Undo of adding a listener removes the listener for the same object key and
                /// reference name.
                /// </summary>
                public override Operation GetInverse() => new RemoveListenerOperation(rebindManager, objKey, referenceName);
            }

            private partial class RemoveListenerOperation : Operation
            {
                /// <summary>
                /// Undo of removing a listener re-adds it under the same object key and reference
                /// name.
                /// </summary>
                public override Operation GetInverse() => new AddListenerOperation(rebindManager, objKey, referenceName);
            }

            private partial class RemoveListenersOperation : Operation
            {
                /// <summary>
                /// Undoing the removal of several listeners re-adds them under the same keys and
                /// reference name.
                /// </summary>
                public override Operation GetInverse() => new AddListenersOperation(this);
            }

            /// <summary>
            /// Inverse of a removal of several listeners: redo re-adds them, undo removes them again.
            /// </summary>
            private sealed class AddListenersOperation : Operation
            {
                /// <summary>
                /// The removal this wrapper reverses. It is held by reference, so the wrapper and
                /// the removal act on the same recorded listeners.
                /// </summary>
                private readonly RemoveListenersOperation removal;
                internal AddListenersOperation(RemoveListenersOperation removal) => this.removal = removal;
                /// <summary>
                /// Returning the wrapped removal instead of a new object means inverting twice
                /// yields the very same RemoveListenersOperation instance.
                /// </summary>
                public override Operation GetInverse() => removal;
                /// <summary>
                /// Undo and Redo swap roles. Undoing this add replays the removal, and redoing it
                /// reverts the removal.
                /// </summary>
                public override void Undo() => removal.Redo();
                public override void Redo() => removal.Undo();
                /// <summary>
                /// Disposing the wrapper leaves the wrapped removal untouched.
                /// </summary>
                public override void Dispose() { }
            }
        }

        private sealed partial class ReferersManager<RefererType, ReferredType> : ReferersManager
            where RefererType : Interfaces.IObject where ReferredType : Interfaces.IObject
        {
            private partial class AddRefererOperation : Operation
            {
                /// <summary>
                /// The inverse targets the same referred object and referer compound key under the
                /// same type, so undo drops exactly the link that was added.
                /// </summary>
                public override Operation GetInverse() => new RemoveRefererOperation(referersManager, type, referedObj, refererCompoundKey);
            }

            private partial class RemoveRefererOperation : Operation
            {
                /// <summary>
                /// Undoing a removal restores the link with the same four values the removal held.
                /// </summary>
                public override Operation GetInverse() => new AddRefererOperation(referersManager, type, referedObj, refererCompoundKey);
            }
        }

#region Upgrader
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader10x
            {
                private sealed partial class ExpressionElementIterationInfoUpgrader : RecursiveVisitor
                {
                    /// <summary>
                    /// Compared against each by-name reference's DisplayValue. A match on either
                    /// entry triggers the rebind.
                    /// </summary>
                    private static readonly string[] PropertiesWithIterationInfo = { "Current", "CurrentRowNumber" };

                    public override VisitorResult OnEnter(ParsedExpression exp)
                    {
                        // An expression without a root element is left unchanged, but descent
                        // below it still stops.
                        if(exp.RootExpressionElement != null)
                        {
                            // Flattens the element tree with a separate enumerator visitor, so
                            // this method checks every element of the expression at once instead
                            // of recursing itself.
                            var visitor = new ExpressionElementEnumeratorVisitor();
                            exp.RootExpressionElement.Accept(visitor);

                            // Keeps only reference elements whose reference is by name. Other
                            // reference kinds are ignored even if they display Current.
                            var expressionRefByNames = visitor.Result.OfType<ReferenceExpressionElement>()
                                                       .Select(refElem => refElem.Reference)
                                                       .OfType<ExpressionElementReferenceByName>();

                            // Any stops at the first matching reference, so Rebind runs at most
                            // once per expression no matching how many references match. For
                            // example, an expression with two by-name Current references is
                            // rebound once.
                            if(expressionRefByNames.Any(byNameRef => byNameRef.DisplayValue.IsOneOf(PropertiesWithIterationInfo)))
                            {
                                // The rebind applies to the whole expression, not only to the
                                // matching element.
                                exp.Rebind(null);
                            }
                        }

                        // Returned for every expression, rebound or not, because the flattening
                        // above already covered all of its elements.
                        return VisitorResult.SkipChildren;
                    }
                }
            }
        }
#endregion
    }
}
