/*
 * Identifies one element inside a JavaScript expression by pairing the owning expression's
 * identifier with an element identifier. Lookups first resolve the owner through ObjectLookup and
 * then ask it for the element. The identifier round-trips through binary undo serialization but
 * cannot be saved to XML. Equality and hashing combine both parts.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;

namespace ServiceStudio.JavascriptExpressions
{
    public class JavascriptElementIdentifier : IObjectIdentifier
    {
	    private AbstractObjectIdentifier ownerId;

	    /// <summary>
	    /// A struct-like value: the deserializing constructor reads into it in place through Read.
	    /// </summary>
	    private ElementIdentifier elementIdentifier;
		public Guid OwnerESpaceInstanceId
		{
			get { return this.ownerId.OwnerESpaceInstanceId; }
		}

        #region IObjectIdentifier Members

        /// <summary>
        /// Strict lookup: the owner is expected to exist, and no null check is made here.
        /// </summary>
        IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler()
        {
            var owner = ObjectLookup.GetObject<JavascriptExpression>(this.ownerId);

            return owner.GetElement(this.elementIdentifier);
        }

        /// <summary>
        /// Returns null when the owner cannot be found instead of failing.
        /// </summary>
        IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler()
        {
            var owner = ObjectLookup.TryGetObject<JavascriptExpression>(this.ownerId);

            if (owner != null)
            return owner.GetElement(this.elementIdentifier);
            else
                return null;
        }

        /// <summary>
        /// Like the previous lookup, but it only considers owners that are already loaded.
        /// </summary>
        IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler()
        {
            var owner = ObjectLookup.TryGetObjectIfLoaded<JavascriptExpression>(this.ownerId);

            if (owner != null)
                return owner.GetElement(this.elementIdentifier);
            else
                return null;
        }

        #endregion

	    #region Constructors

	    /// <summary>
	    /// Reads fields in the same order Serialize writes them: owner id first, then the element
	    /// identifier.
	    /// </summary>
	    internal JavascriptElementIdentifier(IUndoDeserializer reader)
		{
            reader.Read(out this.ownerId);

            this.elementIdentifier.Read(reader);
		}

		/// <summary>
		/// New identifiers always start at element 0 of the owner.
		/// </summary>
		public JavascriptElementIdentifier(JavascriptExpression owner)
		{
		    this.ownerId = owner.Id;

		    this.elementIdentifier = new ElementIdentifier(0);
		}

	    #endregion

		#region Serialization

        public void Serialize(IBinarySerializer serializer)
        {
            serializer.Write(this.ownerId);
            this.elementIdentifier.Serialize(serializer);
        }

        public void Save(IPropertyMetadata keyProperty, IXmlSerializer saver)
		{
			// XML saving is not supported for this identifier; any call throws.
			throw new NotSupportedException();
		}

		#endregion

		#region Overrides

		public override string ToString()
        {
            return this.elementIdentifier.ToString();
        }

	    internal ElementIdentifier ElementIdentifier
	    {
		    get { return this.elementIdentifier; }
	    }

	    public override bool Equals(object obj)
		{
            var id = obj as JavascriptElementIdentifier;

			return id != null && this.ownerId.Equals(id.ownerId) && this.elementIdentifier.Equals(id.elementIdentifier);
		}

		public override int GetHashCode()
		{
		    // XOR of both hashes, consistent with Equals comparing both parts.
		    return this.ownerId.GetHashCode() ^ this.elementIdentifier.GetHashCode();
		}

	    #endregion
    }
}
