namespace ServiceStudio.Model;

public sealed partial class WebReference
{
	#region SectionType
	/// <summary>
	/// Declared new to hide any inherited Kind; passes itself as the generic argument.
	/// </summary>
	public new sealed partial class @Kind : AbstractObjectKind<WebReference.@Kind> {
	} // Kind
	#endregion  // SectionType
} // WebReference
