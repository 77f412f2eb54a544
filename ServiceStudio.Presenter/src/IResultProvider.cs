/// <summary>
/// Supplies an UpdateInfo through a single GetResult call.
/// </summary>
internal interface IResultProvider
{
	UpdateInfo GetResult();
}
