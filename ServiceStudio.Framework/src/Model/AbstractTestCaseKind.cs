/*
 * Test-case flow kind: a compilation unit with the doc name TestCase and a shared icon.
 * AbstractAssertKind accepts only parent kinds of this type.
 */
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    partial class TestFlows
    {
        public abstract class AbstractTestCaseKind : AbstractTestFlowKind
        {
            /// <summary>
            /// Static, so the icon resource is loaded once and shared by every subclass through the
            /// sealed override.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Test.ico".ToIcon();
            public sealed override Icon Icon => _icon;

            public override bool IsCompilationUnit => true;

            public override string DocName => "TestCase";
            
            protected AbstractTestCaseKind()
            {
            }
        }

        public abstract class AbstractTestCaseKind<ConcreteKindType> : AbstractTestCaseKind
            where ConcreteKindType : AbstractTestCaseKind<ConcreteKindType>, new()
        {
            protected AbstractTestCaseKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
