/*
 * Records which object and property an editor presenter is editing, together with the presenter's
 * captured state and whether its aggregator had the tree tab active. It can then describe that
 * editor later without the presenter. The state and tab flag can be re-captured from a presenter
 * that edits the same property.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.WeakReferences;

#nullable enable

internal sealed class EditorPresenterSnapshot
{
  public readonly AbstractObjectIdentifier ObjectId;
  public readonly string? PropertyName;

  public IPresenterState? State { get; private set; }

  public bool IsAggregatorValid { get; private set; }

  /// <summary>
  /// Captures everything at creation. PropertyName is null when the presenter has no property in
  /// edition.
  /// </summary>
  public EditorPresenterSnapshot(AbstractEditorPresenter presenter)
  {
    this.ObjectId = presenter.ObjectInEdition.Id;
    this.PropertyName = presenter.PropertyInEdition?.Name;
    this.State = presenter.CaptureState();
    this.IsAggregatorValid = presenter.Aggregator.IsESpaceTreeTabActive();
  }

  public void Refresh(AbstractEditorPresenter presenter)
  {
    // A missing property and a null PropertyName both become an empty string, so a snapshot taken
    // without a property still matches. Only the property name is checked; the object id is not
    // compared again.
    string propertyName = presenter.PropertyInEdition == null ? string.Empty : presenter.PropertyInEdition.Name;
    DebugExtensions.MustBeEqualTo<string>(propertyName, this.PropertyName ?? string.Empty);
    this.State = presenter.CaptureState();
    this.IsAggregatorValid = presenter.Aggregator.IsESpaceTreeTabActive();
  }

  public Pair<Icon, string> GetIconAndLabel()
  {
    // Resolves the live object from the stored id on every call, so the icon and path reflect the
    // object's current state.
    AbstractObject abstractObject = this.ObjectId.GetAbstractObject();
    PropertyDescriptor propertyByName = abstractObject.GetPropertyByName(this.PropertyName);
    Pair<Icon, string> iconAndPath = MultipleEditorsPresenter2.GetIconAndDisplayPath(abstractObject, propertyByName, false);
    return Pair.Create<Icon, string>(iconAndPath.First, iconAndPath.Second);
  }

  public override string ToString()
  {
    // Formats as "objectId.propertyName". With no property the result ends in a bare dot.
    return $"{this.ObjectId?.ToString()}.{this.PropertyName}";
  }
}
