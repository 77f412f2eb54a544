namespace ServiceStudio.Undo
{
    /// <summary>
    /// Reads a field of a model object; the getter half of the field accessor pairs that generated
    /// classes keep for undo (see Operations.CreateChangeField).
    /// </summary>
    public delegate TValue GetterValue<in TObject, out TValue>(TObject obj);

    /// <summary>
    /// Writes a field of a model object; the setter half of the field accessor pairs.
    /// </summary>
    public delegate void SetterValue<in TObject, in TValue>(TObject obj, TValue val);
}
