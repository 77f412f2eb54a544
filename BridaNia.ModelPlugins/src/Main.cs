using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.ModelPlugins{
	public abstract class AbstractPluginDescriptor
	{
		private readonly string name;
		private readonly Guid guid;

		public string GetName(){
			return name;
		}

		public Guid GetGuid(){
			return guid;
		}

		/// <summary>
		/// The parameterless constructor leaves the name null and the guid as Guid.Empty.
		/// </summary>
		public AbstractPluginDescriptor(){}

		public AbstractPluginDescriptor(string guid , string name){
			// Only the name is checked here; an empty or malformed guid string makes the Guid
			// constructor throw instead.
			if (string.IsNullOrEmpty(name)){
				throw new NotSupportedException("Plugin names cannot be null or empty.");
			}
			this.name = name;
			this.guid = new Guid(guid);
		}

		/// <summary>
	    /// Returns the name of the folder where embedded resources should be located. If not overriden, returns an empty string.
	    /// This should be overriden to return a custom folder name. E.g., "Resources"...
	    /// </summary>
	    protected virtual String DefaultResourcesFolderName {
	      get {
	        return "";
	      }
	    }

	    /// <summary>
	    /// Returns a stream to embedded resources relative to path.
	    /// The path may be an empty string or at least a valid folder name (e.g., "TestTemplate.Resources")
	    /// </summary>
	    /// <param name="path">Path to the resource</param>
	    /// <param name="name">Name of the resource</param>
	    [STAttribute(TransformWith = STTransformWith.CustomCode, Args = new string[] { "\r\n        String fullName = (StringUtils.isNullOrEmpty(path) ? \"\" : path + \"/\") + name;\r\n        InputStream inputStream = getClass().getResourceAsStream(fullName);\r\n        if (inputStream == null) {\r\n            return null;\r\n        }\r\n        return new Stream(inputStream);" })]
	    protected virtual Stream LoadEmbeddedResource(String path, String name){
	      // The resource name is built as "<namespace of the concrete type>.<path>.<name>", so it
	      // resolves against the subclass's namespace and assembly, not this base class's. An
	      // empty or null path drops the middle segment, and a missing resource yields null.
	      String fullName = GetType().Namespace + "." + (String.IsNullOrEmpty(path) ? "" : path + ".") + name;
	      return GetType().Assembly.GetManifestResourceStream(fullName);
	    }

	    /// <summary>
	    /// Loads an embedded binary resource
	    /// </summary>
	    /// <param name="name">Name of the resource</param>
	    /// <returns>A byte array with the resource content or null if nonexistant</returns>
	    /// <exception cref="IOException">Error while reading resource</exception>
	    public byte[] LoadEmbeddedBinaryResource(String name){
	      // Relies on DefaultResourcesFolderName, so subclasses that override it move every
	      // one-argument lookup into that folder.
	      return LoadEmbeddedBinaryResource(DefaultResourcesFolderName, name);
	    }

	    public Func<byte[]> GetEmbeddedBinaryResourceDelegate(String name) {
	      return GetEmbeddedBinaryResourceDelegate(DefaultResourcesFolderName, name);
	    }

	    /// <summary>
	    /// Loads an embedded binary resource relative to path
	    /// </summary>
	    /// <param name="path">Path to the resource</param>
	    /// <param name="name">Name of the resource</param>
	    /// <returns>A byte array with the resource content or null if nonexistant</returns>
	    /// <exception cref="IOException">Error while reading resource</exception>
	    [STAttribute(TransformWith = STTransformWith.CustomCode, Args = new string[] { "\r\n        Stream stream = loadEmbeddedResource(path, name);\r\n        if (stream != null) {\r\n            try {\r\n                return StreamUtils.readToEnd(stream);\r\n            } finally {\r\n                stream.dispose();\r\n            }\r\n        }\r\n        return null;" })]
	    [STAttribute(Throws = "IOException")]
	    public byte[] LoadEmbeddedBinaryResource(String path, String name){
	      Stream stream = LoadEmbeddedResource(path, name);
	      if (stream != null) {
	        try {
	          // The buffer is sized from the stream length, so the stream must report its length,
	          // as manifest resource streams do.
	          byte[] buffer = new byte[stream.Length];
			  stream.Read(buffer, 0, buffer.Length);
	          return buffer;
	        } finally {
	          // The stream is disposed on every path once it has been obtained; a null stream
	          // skips straight to returning null.
	          stream.Dispose();
	        }
	      }
	      return null;
	    }
	    
	    public Func<byte[]> GetEmbeddedBinaryResourceDelegate(String path, String name){
	      // The delegate captures path and name and reads the resource anew on each call, so every
	      // call allocates a fresh array.
	      return delegate() { return LoadEmbeddedBinaryResource(path, name); };
	    }

	    /// <summary>
	    /// Loads an embedded string resource
	    /// </summary>
	    /// <param name="name">Name of the resource</param>
	    /// <returns>A string with the resource content or null if nonexistant</returns>
	    /// <exception cref="IOException">Error while reading resource</exception>
	    public string LoadEmbeddedTextResource(String name){
	      return LoadEmbeddedTextResource(DefaultResourcesFolderName, name);
	    }

	    public Func<string> GetEmbeddedTextResourceDelegate(String name){
	      return GetEmbeddedTextResourceDelegate(DefaultResourcesFolderName, name);
	    }

	    /// <summary>
	    /// Loads an embedded string resource relative to path
	    /// </summary>
	    /// <param name="path">Path to the resource</param>
	    /// <param name="name">Name of the resource</param>
	    /// <returns>A string with the resource content or null if nonexistant</returns>
	    /// <exception cref="IOException">Error while reading resource</exception>
	    public string LoadEmbeddedTextResource(String path, String name){
	      // Disposing the reader also disposes the stream; the outer using then disposes it a
	      // second time, which Stream tolerates. A null stream is legal in a using block.
	      using (Stream stream = LoadEmbeddedResource(path, name)) {
	        if (stream != null) {
	          // StreamReader detects a byte order mark and falls back to UTF-8 when there is none.
	          using (StreamReader sr = new StreamReader(stream)) {
	            return sr.ReadToEnd();
	          }
	        }
	      }
	      return null;
	    }

	    public Func<string> GetEmbeddedTextResourceDelegate(String path, String name){
	      return delegate() { return LoadEmbeddedTextResource(path, name); };
	    }
	 }

	public abstract class AbstractRuntimeProperty
	{
		/// <summary>
	    /// Name of the property as defined in NET. If you wish to expose an BridaNia event handler, prefix this name with "on"
	    /// </summary>
	    public readonly String Name;

	    /// <summary>
	    /// Type of the property.
	    /// </summary>
	    public readonly TypeKind Type;

	    /// <summary>
	    /// Optional, specifies if this property depends on another property
	    /// </summary>
	    public readonly AbstractProperty DependsOnProperty;
	    /// <summary>
	    /// Is this property read only? If not, the getter and the setter must be defined.
	    /// </summary>
	    public readonly Boolean IsReadOnly;

	    /// <summary>
	    /// Construct the property.
	    /// </summary>
	    /// <param name="name">Name of the property. It must match the runtime name</param>
	    /// <param name="type">Type of the property</param>
	    public AbstractRuntimeProperty(string name, TypeKind type) : this(name, false, type, null)
	    {
	    }

	    /// <summary>
	    /// Construct the property.
	    /// </summary>
	    /// <param name="name">Name of the property. It must match the runtime name</param>
	    /// <param name="isReadOnly">A boolean indicating if the property is read only.</param>
	    /// <param name="type">Type of the property</param>
	    /// <param name="dependsOnProperty">Optional, specifies if this property depends on another property</param>
	    public AbstractRuntimeProperty(string name, bool isReadOnly, TypeKind type, AbstractProperty dependsOnProperty)
	    {
	      Name = name;
	      Type = type;
	      IsReadOnly = isReadOnly;
	      DependsOnProperty = dependsOnProperty;
	    }
	}

	public abstract class AbstractEvent
	{
		/// <summary>
	    /// Name of the event as defined in NET. It must be prefixed with "on"
	    /// </summary>
	    public readonly String Name;

	    /// <summary>
	    /// Construct the event.
	    /// </summary>
	    /// <param name="name">Name of the event. It must match the runtime name prefixed by "on"</param>
	    public AbstractEvent(string name)
	    {
	      Name = name;
	    }
	}

	public static class CustomAttributeExtensions
	{
		public static AttributeType GetAttribute<AttributeType>(this AbstractCustomObjectDescriptor type) where AttributeType : Attribute
	    {
	      // The lookup is keyed on the runtime type of the descriptor, so each subclass carries
	      // its own attribute.
	      return AttributeCachedLookup<AttributeType>.GetAttribute(type.GetType());
	    }

	    /// <exception cref="InvalidOperationException">Thrown if more than one attribute of the required type is found.</exception>
	    public static AttributeType GetAttribute<AttributeType>(this Type type) where AttributeType : Attribute
	    {
	      return AttributeCachedLookup<AttributeType>.GetAttribute(type);
	    }

	    private static class AttributeCachedLookup<AttributeType> where AttributeType : Attribute
	    {
	      private static Dictionary<Type, AttributeType> attributes = new Dictionary<Type, AttributeType>();
	      public static AttributeType GetAttribute(Type concreteType)
	      {
	        // A single lock per attribute type guards the shared dictionary, since Dictionary is
	        // not safe for concurrent writes.
	        lock(typeof(AttributeCachedLookup<AttributeType>)) {
	        AttributeType attributeType;
	        if (!attributes.TryGetValue(concreteType, out attributeType))
	        {
	          // Inherited attributes are included. SingleOrDefault throws
	          // InvalidOperationException when more than one matches, and that throw happens
	          // before Add, so nothing is cached and the next call throws again.
	          attributeType = (AttributeType)concreteType.GetCustomAttributes(typeof(AttributeType), true).SingleOrDefault();
	          // A null result is cached too, so types without the attribute are also reflected
	          // only once.
	          attributes.Add(concreteType, attributeType);
	        }
	        return attributeType;
	        }
	      }
	    }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CustomObjectAttribute : Attribute
	{
	    public CustomObjectAttribute(string guid)
	    {
	      this.Guid = new Guid(guid);
	    }

	    public Guid Guid { set; get; }
	}

	public abstract class AbstractCustomObjectDescriptor
	{
		private IDictionary<String, AbstractProperty> propertiesDictionaryCache;
	    private AbstractProperty[] propertiesCache;
	    private AbstractPluginDescriptor ownerPlugin;

	    protected abstract IEnumerable<AbstractProperty> InternalGetPropertyDefinitions();

	    public Guid GetGuid(){
	      CustomObjectAttribute guidAttribute = this.GetAttribute<CustomObjectAttribute>();
	      // Guid.Empty means the concrete descriptor class has no CustomObjectAttribute.
	      return guidAttribute == null ? Guid.Empty : guidAttribute.Guid;
	    }

	    public virtual bool IsEnabled(){
	      return true;
	    }

	    public IDictionary<string, AbstractProperty> PropertiesDictionary
	    {
		    get
		    {
		      if (propertiesDictionaryCache == null)
		      {
		        InitPropertyCaches();
		      }
		      return propertiesDictionaryCache;
		    }
	    }

	    public IEnumerable<AbstractProperty> Properties
	    {
			get
		    {
		      if (propertiesCache == null)
		      {
		        InitPropertyCaches();
		      }
		      // Callers get the cached array itself behind IEnumerable, so a cast would let them
		      // change the shared cache.
		      return propertiesCache;
		    }
	    }

	    public void ClearPropertiesCache()
	    {
	      // The two fields are cleared without the lock; the next read rebuilds them through
	      // InitPropertyCaches.
	      propertiesCache = null;
	      propertiesDictionaryCache = null;
	    }

	    private void InitPropertyCaches(){
	      lock (this){
	        // The caches are checked again inside the lock so that concurrent first readers build
	        // them only once. Either field being null rebuilds both, which keeps the two in step.
	        if (propertiesCache == null || propertiesDictionaryCache == null){
	          IEnumerable<AbstractProperty> props = InternalGetPropertyDefinitions();
	          propertiesCache = props.ToArray();
	          // ToDictionary throws ArgumentException on duplicate property names, and on a null
	          // name.
	          propertiesDictionaryCache = propertiesCache.ToDictionary(p => p.Name);
	        }
	      }
	    }

	    public virtual AbstractPluginDescriptor OwnerPlugin
	    {
	        get {
	          return ownerPlugin;
	        }
	        set {
	          // The owner can be set only once; assigning null while it is unset is accepted and
	          // leaves it open to a later assignment.
	          if (ownerPlugin != null) {
	            throw new InvalidOperationException("Owner plugin already set");
	          }
	          ownerPlugin = value;
	        }
	    }
	}

	/// <summary>
	/// This exception is thrown when there is no plug-in matching a referenced plug-in key.
	/// </summary>
	public class MissingPluginException : CustomObjectException
	{
		public MissingPluginException(object providerKey, String message) : base(message)
		{
			this.providerKey = providerKey;
		}

		private object providerKey;

		/// <summary>
		/// Gets the key of the missing plug-in.
		/// </summary>
		public object ProviderKey
		{
		  get { return providerKey; }
		  private set { providerKey = value; }
		}
	}

	public abstract class AbstractProperty
	{
		public AbstractProperty(String name)
	    {
	      Name = name;
	    }

	    /// <summary>
	    /// Name of the property
	    /// </summary>
	    public readonly String Name;

	    /// <summary>
	    /// Gets the underlying type of the property.
	    /// </summary>
	    public abstract PropertyType UnderlyingType { get; }

	    /// <summary>
	    /// Gets the default value for this property.
	    /// </summary>
	    public virtual object DefaultValue { get; protected set;}
	}

	public sealed class TemplateDataContainer : IDictionary<string, object>
	{
		private readonly Dictionary<string, object> dataContainer = new Dictionary<string, object>();
	
	    public Func<string, object> ValueResolver { get; set; }

	    public void Add(string key, object value)
	    {
	      dataContainer.Add(key, value);
	    }

	    [STAttribute(MapTo = "containsKey$Map", TransformWith = STTransformWith.CustomCode, Args = new string[] { "\r\nRefParmHolder<Object> value = new RefParmHolder<Object>();\r\nreturn CollectionUtils.tryGetValueFromMap(TypeInformation.String, TypeInformation.Object,this,key,value);\r\n        " })]
	    public bool ContainsKey(string key)
	    {
	      object value;
	      // ContainsKey may call the resolver and add the key as a side effect.
	      return TryGetValue(key, out value);
	    }

	    public ICollection<string> Keys
	    {
	      // The set of keys is open-ended because of the resolver, so enumerating keys or values
	      // is refused.
	      get { throw new InvalidOperationException(); }
	    }

	    [STAttribute(MapTo = "remove$Map")]
	    public bool Remove(string key)
	    {
	      return dataContainer.Remove(key);
	    }

	    public bool TryGetValue(string key, out object value)
	    {
	      // Values stored explicitly win, including a stored null, which still counts as found.
	      if (dataContainer.TryGetValue(key, out value)) return true;

	      value = null;
	      if (ValueResolver != null){
	        // Resolved non-null values are cached, so the resolver is asked only once per key. A
	        // null result is not cached, so that key is resolved again on the next lookup.
	        value = ValueResolver(key);
	        if (value != null)  dataContainer.Add(key, value);
	      }
	      // A missing key and an unresolvable key both report false, and value is null.
	      return value != null;
	    }

	    public ICollection<object> Values
	    {
	      get { throw new InvalidOperationException(); }
	    }

	    [STAttribute(MapGetTo = "getItem", MapSetTo = "setItem")]
	    public object this[string key]
	    {
	      [STAttribute(ReplaceBy = "\r\npublic final Object getItem(String key)\r\n{\r\n\tRefParmHolder<Object> value = new RefParmHolder<Object>();\r\n\tCollectionUtils.tryGetValueFromMap(TypeInformation.String, TypeInformation.Object,this,key,value);\r\n\treturn value.getVal();\r\n}")]
	      get {
	        object value;
	        // A missing key returns null instead of throwing KeyNotFoundException as Dictionary
	        // does.
	        TryGetValue(key, out value);
	        return value;
	      }
	      set {
	        // The setter bypasses the resolver and overwrites any cached value.
	        dataContainer[key] = value;
	      }
	    }
	    public void Add(KeyValuePair<string, object> item)
	    {
	      dataContainer.Add(item.Key, item.Value);
	    }

	    public void Clear()
	    {
	      dataContainer.Clear();
	    }

	    public bool Contains(KeyValuePair<string, object> item)
	    {
	      throw new InvalidOperationException();
	    }

	    public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
	    {
	      throw new InvalidOperationException();
	    }

	    [STAttribute(MapGetTo = "size")]
	    public int Count
	    {
	      // Count covers only the values stored or resolved so far.
	      get { return dataContainer.Count; }
	    }

	    public bool IsReadOnly
	    {
	      get { return false; }
	    }

	    public bool Remove(KeyValuePair<string, object> item)
	    {
	      // Only the key is matched; the value in the pair is ignored.
	      return dataContainer.Remove(item.Key);
	    }

	    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
	    {
	      // Enumeration yields only the entries already materialized, never values the resolver
	      // has not produced yet.
	      return dataContainer.GetEnumerator();
	    }
	    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	    {
	      return dataContainer.GetEnumerator();
	    }
	}
}
