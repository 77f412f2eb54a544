/*
 * Typed wrapper over a base referers manager that turns a referred object and its referer into the
 * keys the base stores. The referred object becomes a key part from its collection index and key,
 * and the referer becomes a compound key built relative to that referred object. Adding, removing
 * and deleting do nothing when the referred object is the ESpace module. A failed removal is
 * logged to telemetry instead of thrown.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    partial class ESpace
    {
        private sealed partial class ReferersManager<RefererType, ReferredType> : BridaNia.Model.Implementation.Oml.Referers.ReferersManager
            where RefererType : IObject
            where ReferredType : IObject
        {
            #region Constructors
            #endregion //Constructors

            #region Public Methods

            public IEnumerable<CompoundKey> GetReferers<ObjectType>(ReferredType referedObj) where ObjectType : IObject
            {
                var abstractReferedObj = referedObj.AsAbstractObject;
                // The lookup uses the referred object's collection index and key, the same two
                // values AddReferer and RemoveReferer use to build their key part.
                var enumerable = GetReferers<ObjectType>(abstractReferedObj.CollectionMetadata.Index, abstractReferedObj.Key);
                return enumerable;
            }

            public void AddReferer(ReferredType referedObj, RefererType referer)
            {
                // The module itself is never tracked as a referred object.
                if (referedObj is ESpace) {
                    return;
                }

                AbstractObject referedAbstractObj = referedObj.AsAbstractObject;
                // The referer's runtime type is recorded alongside the referred object's key part
                // and the referer's compound key, which is created relative to the referred
                // object.
                base.AddReferer(referer.GetType(), new CompoundKeyPart(referedAbstractObj.CollectionMetadata.Index.ToLocalKeyValue(), referedAbstractObj.Key), CompoundKeyCreator.Create(referer.AsAbstractObject, referedAbstractObj));
            }

            public void RemoveReferer(ReferredType referedObj, RefererType referer)
            {
                // Skipping the module here mirrors AddReferer: nothing was recorded for it, so
                // there is nothing to remove.
                if (referedObj is ESpace) {
                    return;
                }

                AbstractObject referedAbstractObj = referedObj.AsAbstractObject;
                // A failure while removing is logged and swallowed, so deleting a referer does not
                // abort the surrounding edit.
                ExecutionExtensions
                    .OnError(Safe.Action(() => base.RemoveReferer(new CompoundKeyPart(referedAbstractObj.CollectionMetadata.Index.ToLocalKeyValue(), referedAbstractObj.Key), CompoundKeyCreator.Create(referer.AsAbstractObject, referedAbstractObj))), ex => { CreateRemoveRefererErrorLog(referedAbstractObj, referer, ex); })
                    .ExecuteWithSilentErrorHandling("Remove Referer - ESpace.ReferersManager");
            }

            /// <summary>
            /// Records which removal failed, naming the referred object, the referer and the reason.
            /// </summary>
            private static void CreateRemoveRefererErrorLog(AbstractObject referedObj, RefererType referer, Exception ex)
            {
                // Ids are read with ?. so a missing Id prints as empty text rather than throwing
                // inside the error handler.
                ServiceStudio.Telemetry.TelemetryManager.LogDebug("Model", "RemoveRefererFailed",
                    $"Object: {referedObj.AbstractObjectKind.TagName}:{referedObj.Id?.ToString()} - Referer: {referer.AsAbstractObject.AbstractObjectKind.TagName}:{referer.AsAbstractObject.Id?.ToString()} - Reason: {ex.Message}");
            }

            public void OnDelete(ReferredType referedObj)
            {
                // The module was never registered as a referred object, so deleting it has no
                // entries to clear.
                if (referedObj is ESpace) {
                    return;
                }

                AbstractObject referedAbstractObj = referedObj.AsAbstractObject;
                // Only the referred object's key part is passed, matching the part AddReferer
                // built for it.
                base.OnDelete(new CompoundKeyPart(referedAbstractObj.CollectionMetadata.Index.ToLocalKeyValue(), referedAbstractObj.Key));
            }
            #endregion //Public Methods

            #region Overriden Methods
            #endregion //Overriden Methods
        }
    }
}
