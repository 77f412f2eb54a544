/*
 * Gives timer action kinds a shared icon, allows them only under the timer kind, and gives each
 * concrete kind type a static Instance.
 */
using System.Drawing;
using ServiceStudio.Framework.Model;

namespace ServiceStudio.Model
{
    public abstract class AbstractTimerActionKind : AbstractElementActionSignatureKind
    {
        static private Icon _icon = "ServiceStudio.Framework/Images/TimerAction.ico".ToIcon();
        public sealed override Icon Icon => _icon;

        /// <summary>
        /// Passes only when the base check passes and the parent equals the Instance of
        /// AbstractObjectKind&lt;Timer.Kind&gt;; the base check runs first and short-circuits the
        /// comparison.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Timer.Kind>.Instance;
        }
    }

    public abstract class AbstractTimerActionKind<ConcreteKindType> : AbstractTimerActionKind where ConcreteKindType : AbstractTimerActionKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractTimerActionKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
