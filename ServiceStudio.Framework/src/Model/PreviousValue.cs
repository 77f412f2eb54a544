using ServiceStudio.Common.Observability;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model
{
	/// <summary>
	/// For editing operations (like Attribute.Rename), it stores the original value of the renamed object's name.
	/// 
	/// Note: Only the name is given as the previous value, and not the object, because the object will
	/// change in some rename operations (like Record.Rename, because it can change from InputRecord to OutputRecord,
	/// which means a new instance is created)
	/// </summary>
	public sealed class PreviousValue : ILoggable
	{
		/// <summary>
		/// Holds a non-empty name, because the constructor rejects an empty one.
		/// </summary>
		private readonly string previousName;
		/// <summary>
		/// Null whenever the reference name matched the name, so equality and XML output treat both
		/// cases alike.
		/// </summary>
		private readonly string previousNameUsedInReference; // if it's null, means previousNameUsedInReference == previousName

		internal PreviousValue( string previousName, string previousNameUsedInReference )
		{
			this.previousName = previousName.AndCheckNotEmpty();
			if ( previousName != previousNameUsedInReference )
				this.previousNameUsedInReference = previousNameUsedInReference;
		}

		/// <summary>
		/// The context name is the Name of the current version of the object that holds the References
		/// (we use the current version, because usually the object was already renamed).
		/// </summary>
		public PreviousValue( IReferer referer, IReferedByName referedObj ) :
			this( referedObj.AsAbstractObject.Name, referedObj.AsAbstractObject.GetNameUsedInReference( referer.AsAbstractObject ) )
		{
		}

		/// <summary>
		/// Fields are read in the same order Serialize writes them, so keep the two methods in
		/// step.
		/// </summary>
		public PreviousValue( IBinaryDeserializer deserializer )
		{
			deserializer.Read( out previousName );
			deserializer.Read( out previousNameUsedInReference );
		}

		public void Serialize( IBinarySerializer serializer )
		{
			serializer.Write( this.previousName );
			serializer.Write( this.previousNameUsedInReference );
		}

		/// <summary>
		/// Writes "&lt;prop&gt;.Name" and, only when a separate reference name exists,
		/// "&lt;prop&gt;.NameUsedInReference". When that attribute is absent, the reader falls back
		/// to the plain name.
		/// </summary>
		public void Serialize( IPropertyMetadata property, IXmlSerializer serializer )
		{
			//use Property to get the MappingId
			serializer.AddAttribute( new FrameworkPropertyMetadata( property.Name + ".Name", false, false ), this.previousName ); //$NON-NLS$
			if ( this.previousNameUsedInReference != null ) //we already know that it can't be equal to previousName, because it can't be set in that case
				serializer.AddAttribute( new FrameworkPropertyMetadata( property.Name + ".NameUsedInReference", false, false ), this.previousNameUsedInReference ); //$NON-NLS$
		}

		/// <summary>
		/// Returns the name of the previous object.
		/// </summary>
		public string PreviousName
		{
			get { return previousName; }
		}

		/// <summary>
		/// Returns the name of the previous object used in references.
		/// When no specific name was stored, returns PreviousName.
		/// </summary>
		public string PreviousNameUsedInReference
		{
			get { return previousNameUsedInReference.IsEmpty() ? previousName : previousNameUsedInReference; }
		}

		#region Used in Deserialization

		/// <summary>
		/// Returns null when no name was stored, so a missing previous value round-trips as null.
		/// </summary>
		public static PreviousValue GetPreviousValue( IObjectAttributeReader reader, IPropertyMetadata property )
		{
			string name = reader.GetString( new FrameworkPropertyMetadata( property.Name + ".Name", false, false ) ); //$NON-NLS$
			string nameInReference = reader.GetString( new FrameworkPropertyMetadata( property.Name + ".NameUsedInReference", false, false ) ); //$NON-NLS$
			return name.IsEmpty() ? null : new PreviousValue( name, nameInReference );
		}

		#endregion

		/// <summary>
		/// Hash and equality both use only the effective reference name, so two values that differ
		/// only in PreviousName are equal.
		/// </summary>
		public override int GetHashCode()
		{
			return PreviousNameUsedInReference.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			PreviousValue pv = obj as PreviousValue;
			return pv != null && pv.PreviousNameUsedInReference == this.PreviousNameUsedInReference; //no need to worry about PreviousName, here
		}

		public override string ToString()
		{
			return PreviousNameUsedInReference + " [PreviousValue]"; //$NON-NLS$
		}

		public string ToLogInfo()
		{
			return this.PreviousName + " " + this.PreviousNameUsedInReference;
		}

	}
}
