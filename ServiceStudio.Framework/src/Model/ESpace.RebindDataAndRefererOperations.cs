/*
 * Defines the undo and redo operations used by the rebind and referer managers nested in ESpace,
 * along with a serializable record that links a reference name to its referers.
 * RemoveListenersOperation and the two referer operations each repeat a manager call in Redo.
 * AddRefererOperation and RemoveRefererOperation undo each other: each calls the opposite manager
 * method with the same referred part and referer key. RebindData pairs a reference name with the
 * compound keys of its referers. When built from a loader, it adds its list to a shared dictionary
 * before its attributes are read, so keys parsed later go into that dictionary entry.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName,
        IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule,
        IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables,
        IObjectWithWritableName, IObjectWithEntities
    {
        private sealed partial class RebindManager
        {
            private partial class RemoveListenersOperation : Operation
            {
                public override void Redo()
                {
                    // Removes the listener under this operation's reference name for each stored
                    // key. An empty key collection leaves the manager unchanged.
                    foreach (var objKey in objsKeys)
                    {
                        rebindManager.RemoveListener(objKey, referenceName);
                    }
                }

                public override void Dispose() { }

                /// <summary>
                /// Builds a label from the manager type, the method name and the quoted reference
                /// name, for example RebindManager.RemoveListeners "Foo".
                /// </summary>
                public override string ToString() => $"{nameof(RebindManager)}.{nameof(RemoveListeners)} \"{referenceName}\"";
            }

            private partial class RebindData : IXmlSerializable
            {
                internal List<CompoundKey> referers;
                internal string referenceName;
                /// <summary>
                /// Only the reference name is read here. The list starts empty and is added to
                /// objectsByReferenceName under that name, so the dictionary and this instance hold
                /// the same list. If the dictionary is a Dictionary, a second RebindData with the
                /// same reference name makes Add throw ArgumentException.
                /// </summary>
                public RebindData(OmlLoader loader, IDictionary<string, List<CompoundKey>> objectsByReferenceName)
                {
                    this.referenceName = loader.GetString(FrameworkConstants.Properties.ReferenceName);
                    this.referers = new List<CompoundKey>();
                    objectsByReferenceName.Add(this.referenceName, this.referers);
                }

                /// <summary>
                /// Uses the caller's list as it is, without copying it, so later changes to that
                /// list show up in referers.
                /// </summary>
                public RebindData(string referenceName, List<CompoundKey> referers)
                {
                    this.referenceName = referenceName;
                    this.referers = referers;
                }

                void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader)
                {
                    // Referers are stored as one attribute of space-separated keys, in the format
                    // that SavePropertyAttributes writes. Each token is parsed and appended to the
                    // list that the loader constructor already registered; for example, "A B" adds
                    // two keys.
                    var refStrs = loader.GetString(FrameworkConstants.Properties.Referers).Split(' ');
                    foreach (string ln in refStrs)
                    {
                        referers.Add(CompoundKey.Parse(ln));
                    }
                }

                void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader) { }

                void IXmlSerializable.LoadChildren(IXmlDeserializer loader) { }

                void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver)
                {
                    saver.AddAttribute(FrameworkConstants.Properties.ReferenceName, referenceName);
                    // Joins the keys with single spaces, the separator that LoadPropertyAttributes
                    // splits on, so the keys can be read back.
                    saver.AddAttribute(FrameworkConstants.Properties.Referers, referers.StrCat(" "));
                }

                void IXmlSerializable.SavePropertyElements(IXmlSerializer saver) { }

                void IXmlSerializable.SaveChildren(IXmlSerializer saver) { }

                string IXmlSerializable.TagName => "RebindData";
            }
        }

        private sealed partial class ReferersManager<RefererType, ReferredType> : ReferersManager
            where RefererType : IObject
            where ReferredType : IObject
        {
            private partial class AddRefererOperation : Operation
            {
                private readonly ReferersManager<RefererType, ReferredType> referersManager;
                private Type type;
                private CompoundKey refererCompoundKey;
                private CompoundKeyPart referedObj;
                /// <summary>
                /// Stores the arguments of one AddReferer call so that Redo can repeat it and Undo
                /// can reverse it.
                /// </summary>
                internal AddRefererOperation(ReferersManager<RefererType, ReferredType> referersManager, Type type, CompoundKeyPart referedObj,
                    CompoundKey refererCompoundKey)
                {
                    this.referersManager = referersManager;
                    this.type = type;
                    this.referedObj = referedObj;
                    this.refererCompoundKey = refererCompoundKey;
                }

                public override void Undo()
                {
                    // Reverses AddReferer by removing the same referer key from the same referred
                    // part. The stored type isn't needed for removal.
                    referersManager.RemoveReferer(referedObj, refererCompoundKey, null);
                }

                public override void Redo()
                {
                    referersManager.AddReferer(type, referedObj, refererCompoundKey);
                }

                public override void Dispose() { }

                public override string ToString() => $"RefererManager.{nameof(AddReferer)} {referedObj}, {refererCompoundKey}";
            }

            private partial class RemoveRefererOperation : Operation
            {
                private readonly ReferersManager<RefererType, ReferredType> referersManager;
                private Type type;
                private CompoundKey refererCompoundKey;
                private CompoundKeyPart referedObj;
                /// <summary>
                /// The type is kept only so that Undo can add the referer again, because
                /// RemoveReferer doesn't take a type.
                /// </summary>
                internal RemoveRefererOperation(ReferersManager<RefererType, ReferredType> referersManager, Type type,
                    CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    this.referersManager = referersManager;
                    this.referedObj = referedObj;
                    this.refererCompoundKey = refererCompoundKey;
                    this.type = type;
                }

                public override void Undo()
                {
                    // Restores the referer using the type recorded when this operation was
                    // created.
                    referersManager.AddReferer(type, referedObj, refererCompoundKey);
                }

                public override void Redo()
                {
                    referersManager.RemoveReferer(referedObj, refererCompoundKey, null);
                }

                public override void Dispose() { }

                public override string ToString() =>
                    $"RefererManager.{nameof(RemoveReferer)} {referedObj}, {refererCompoundKey}";
            }
        }
    }
}
