/*
 * Describes one pointer: the pointer and target objects it belongs to, optional ShowAt and HideAt
 * values, an info flag, the environment changes that trigger reevaluation, and an ordered list of
 * functions each supplying a candidate target. Both constructors set the same fields; the second
 * accepts any sequence of target functions.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.ScriptNodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.View
{

    public sealed class Pointer
    {
        public readonly int? ShowAt;

        public readonly int? HideAt;

        public readonly bool IsInfo;

        public readonly Func<PointerTarget>[] TargetsByPreference; // The tips that are going to bind to the objects as an expression

        public readonly EnvironmentChangeType ReevaluationTriggers;

        public readonly AbstractPointer PointerObj;

        public readonly object PointerTarget;

        public Pointer(AbstractPointer pointerObj, object pointerTarget, int? showAt, int? hideAt, bool isInfo, EnvironmentChangeType reevalutationTriggers, params Func<PointerTarget>[] targetsByPreference)
        {
            this.PointerObj = pointerObj;
            this.PointerTarget = pointerTarget;
            this.ShowAt = showAt;
            this.HideAt = hideAt;
            this.IsInfo = isInfo;
            this.ReevaluationTriggers = reevalutationTriggers;
            this.TargetsByPreference = targetsByPreference.AndCheckNotEmpty();
        }

        public Pointer(AbstractPointer pointerObj, object pointerTarget, int? showAt, int? hideAt, bool isInfo, EnvironmentChangeType reevalutationTriggers, IEnumerable< Func<PointerTarget>> targetsByPreference)
        {
            this.PointerObj = pointerObj;
            this.PointerTarget = pointerTarget;
            this.ShowAt = showAt;
            this.HideAt = hideAt;
            this.IsInfo = isInfo;
            this.ReevaluationTriggers = reevalutationTriggers;
            // ToArray materialises the sequence once, so later changes to the source are not seen
            // through TargetsByPreference.
            this.TargetsByPreference = targetsByPreference.AndCheckNotEmpty().ToArray();
        }

        /// <summary>
        /// Identity uses only PointerObj and PointerTarget; pointers differing only in ShowAt,
        /// HideAt, IsInfo, triggers or targets are equal and hash alike, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.PointerObj.SafeGetHashCode() ^ this.PointerTarget.SafeGetHashCode();
        }

        public override bool Equals(Object obj)
        {
            var castedObj = obj as Pointer;
            // Object.Equals treats two nulls as equal, so two pointers with null PointerObj and
            // equal targets compare equal.
            return castedObj != null && Object.Equals(this.PointerObj, castedObj.PointerObj) && Object.Equals(this.PointerTarget, castedObj.PointerTarget);
        }
    }

}
