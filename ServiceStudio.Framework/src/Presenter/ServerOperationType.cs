/*
 * The kinds of server operation: publish, run or test.
 */
namespace ServiceStudio.Presenter {
    public enum ServerOperationType {
        Publish,
        Run,
        Test
    }
}
