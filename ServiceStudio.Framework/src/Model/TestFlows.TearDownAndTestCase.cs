namespace ServiceStudio.Model {
    using System.Collections.Concurrent;
    using System.Reactive.Disposables;
    using ServiceStudio.Model.Interfaces;
    #pragma warning disable // Disable all warnings

    public static partial class TestFlows {
        public sealed partial class TearDown : AbstractTestFlow {
        }
        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder {
        }
    }
}
