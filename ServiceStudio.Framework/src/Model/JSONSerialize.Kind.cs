namespace ServiceStudio.Model {
  using ServiceStudio.Scope;
  
  using ServiceStudio.DragDrop;
  using BridaNia.Model.Logic.Nodes;

  using ServiceStudio.Model.Interfaces;

  
  using ServiceStudio.CopyPaste;

public static partial class Nodes {
/// <summary>
/// <para>
/// Represents a serialization node in the flow of a service <br/>
/// </para>
/// </summary>
public   sealed partial class JSONSerialize : AbstractNode, IActionNode, IJSONSerializeNode, IReferedInScope, IReferedByName {
  /// <summary>
  /// Kind for a specific object.
  /// Encapsulates some general information about the object, such as its display name, icon, and tag name
  /// as well as information about its serialization properties, serializable properties, sequences and links
  /// </summary>
  public new sealed partial class Kind : AbstractNodeKind<JSONSerialize.Kind> { 
  /// <summary>
  /// This fixed label is shown to users in place of any name derived from the type.
  /// </summary>
  public override string DisplayName { get { return "JSON Serialize"; } }

    /// <summary>
    /// The tag name is built from the enclosing class name, giving "Nodes.JSONSerialize". Renaming
    /// the class changes the tag used in saved models.
    /// </summary>
    public override string TagName { get { return "Nodes." + this.GetType().DeclaringType.Name; }}
  }
}
}
}
