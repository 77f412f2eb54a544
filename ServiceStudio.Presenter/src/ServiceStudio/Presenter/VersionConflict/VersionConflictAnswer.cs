/*
 * Four answers to a version conflict; Cancel, the first, is the default value.
 */
namespace ServiceStudio.Presenter.VersionConflict;

public enum VersionConflictAnswer {
    Cancel,
    Override,
    Compare,
    MergeAndPublish
}
