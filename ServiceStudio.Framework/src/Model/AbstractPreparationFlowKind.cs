/*
 * Preparation flow kinds share one icon, Preparation.ico, loaded once into a static field behind a
 * sealed Icon override. They also report a fixed help id and use "Preparation" as their
 * documentation name. Derived preparation kinds cannot replace the icon.
 */
#nullable enable


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractPreparationFlowKind : AbstractContentNodeActionFlowKind
        {
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Preparation.ico");

            public sealed override Icon Icon
            {
                get { return _icon; }
            }

            public override int HelpId
            {
                get
                {
                    return 7014;
                }
            }

            public override string DocName
            {
                get
                {
                    return "Preparation";
                }
            }
         }
    }
}
