#pragma warning disable 1591
#pragma warning disable 618


namespace ServiceStudio.Model
{
using ServiceStudio.Common;
using BridaNia.MetaModel.Enumerations;

/// <summary>
/// Abstract class that should be derived for each specialized image kind.
/// </summary>
public abstract class AbstractImageKind:AbstractObjectKind
{
    
	/// <summary>
	/// Get the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
            // Every image kind returns the one shared icon; the property is sealed, so derived
            // kinds cannot supply their own.
            get {
                return _icon;
            }
        }
		                
        /// <summary>
        /// Folder label under which image elements are grouped in the eSpace tree. Changing the
        /// string changes the folder the elements appear in.
        /// </summary>
        protected override string ESpaceTreeFolder {
            get {
                return "Images";
            }
        }
        
        /// <summary>
        /// ESpace tree tab
        /// </summary>
        public override string ESpaceTreeTab {
            // Images are listed under the Interface tab, together with the "Images" folder above.
            get {
                return "Interface";
            }
        }

		/// <summary>
		/// If elements of this kind should appear in the service studio eSpace tree
		/// </summary>
		public override bool IsShownInESpaceTree {
            get {
                return true;
            }
        }

		/// <summary>
		/// Get the create operaction label override.
		/// </summary>
		public override string LabelOverrideForCreateOperation {
            // The create operation is shown as "Import" plus the suffix below, so the label reads
            // "Import...".
            get {
                return "Import";
            }
        }
		
		/// <summary>
		/// Get the create operaction label override suffix.
		/// </summary>
		public override string LabelOverrideForCreateOperationSuffix {
            // Appended to the override label above, which gives "Import...".
            get {
                return "...";
            }
        }

        /// <summary>
        /// Get the help Id of the referenced image kind.
        /// </summary>
        public override int HelpId {
            get {
                // Fixed help topic id shared by all image kinds unless a derived kind overrides
                // it.
                return 17089;
            }
        }

        /// <summary>
        /// Returns the Doc name for this object kind.
        /// </summary>
        public override string DocName {
            get {
                // Name under which image elements appear in the generated documentation.
                return "Image";
            }
        }

        /// <summary>
        /// Returns true if the documentation offline should only include elements count as referrers by now.
        /// </summary>
        public override bool CountReferers {
            get {
                // The offline documentation counts referrers for image elements.
                return true;
            }
        }

        /// <summary>
        /// Constructor is protected.
        /// </summary>
        protected AbstractImageKind() { }

        /// <summary>
        /// Loaded once for the class when its static fields are first initialized, and shared by
        /// every derived image kind. If ToIcon throws here, the exception surfaces as a
        /// TypeInitializationException when the type is first used.
        /// </summary>
        private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Image.ico");
}

/// <summary>
/// Generic version of AbstractImageKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractImageKind<ConcreteKindType>: AbstractImageKind
        where ConcreteKindType : AbstractImageKind<ConcreteKindType>, new() {
        /// <summary>
        /// Instance of ImageKind that can be used to make require direct references 
        /// to a ImageKind object kind.
        /// </summary>
        public static readonly ConcreteKindType Instance = new ConcreteKindType();
		
}

/// <summary>
/// AbstractLinkKind is the base for all concrete Link kinds.
/// A link is used to connect an entity to another entity in eSpace when some attributes of the two entities
/// form a relationship.
/// </summary>
public abstract class AbstractLinkKind:AbstractObjectKind
{
    /// <summary>
    /// Returns true if this kind is allowed in the given object kind(parent). 
    /// Overrides AbstractObjectKind to only allow links to be placed under a NodeKind kind.
    /// </summary>
    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // BaseIsAllowedInKind is evaluated first, and && stops there if it fails. The type
                // test accepts any subclass of AbstractNodeKind. A null parentKind makes the "is"
                // test false.
                return BaseIsAllowedInKind(parentKind)
                    && parentKind is AbstractNodeKind;
            }

        /// <summary>
        /// Returns true if objects of this kind are unique in a script
        /// That is, no other object of the same kind may exist in the script
        /// </summary>
        public virtual bool IsUnique {
                get {
                // By default several links of the same kind may exist in one script. Derived kinds
                // return true to allow only one.
                return false;
            }
        }

        /// <summary>
        /// Overridable method that returns the link label for this kind.
        /// </summary>
        public virtual string LinkLabel {
                get {
                // Null by default, so a link kind shows no label unless a derived kind overrides
                // this.
                return null;
            }
        }

        /// <summary>
        /// Return true if this kind of link allows for loop back, i.e. it is allowed
        /// to have an origin and destination equal to the father.
        /// </summary>
        public virtual bool AllowLoopBack {
                get {
                // By default a link cannot have the same element as both origin and destination.
                return false;
            }
        }

        /// <summary>
        /// Return true if this kind of link allows for repetition, i.e. it is allowed
        /// to have more than one link with the same origin and destination.
        /// </summary>
        public virtual bool AllowRepetition {
                get {
                // By default at most one link may join a given origin and destination.
                return false;
            }
        }

		/// <summary>
		/// Disallows imports of link kinds with the parent being the root node.
		/// </summary>
		protected override bool DisallowImportFromIfRoot {
                get {
                // Links cannot be imported when the parent is the root node.
                return true;
            }
        }
      	
	  	/// <summary>
		/// If the parent is selected in the service studio, we want to take him.
		/// </summary>
		public override bool OpenGrandParentInsteadOfParentWhenSelecting {
                get {
                // Selecting a link opens the element two levels up instead of the link's direct
                // parent.
                return true;
            }
        }

        /// <summary>
        /// Returns the Doc name for this object kind.
        /// </summary>
        public override string DocName {
                get {
                // Every link kind is documented as a "Connector" unless it overrides this.
                return "Connector";
            }
        }

        /// <summary>
        /// Returns true if this object should be taken into account when documenting its father
        /// </summary>
        public override bool DocSummary {
                get {
                // Links are included when their parent element is documented.
                return true;
            }
        }
      	
        /// <summary>
        ///  The constructor is protected. Use static instance to gain access to kind object.
        /// </summary>
        protected AbstractLinkKind() { }
}

/// <summary>
/// Generic version of AbstractLinkKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractLinkKind<ConcreteKindType>: AbstractLinkKind
 where ConcreteKindType : AbstractLinkKind<ConcreteKindType>, new() 
{
    /// <summary>
    /// Instance of LinkKind that can be used to make require direct references to a
		/// LinkKind Object Kind.
		/// </summary>
		public static readonly ConcreteKindType Instance = new ConcreteKindType();

}

/// <summary>
/// Abstract class that should be derived for all the localized images of web/email templates.
/// </summary>
public abstract class AbstractLocalizedImageKind : AbstractObjectKind
{
	/// <summary>
	/// Gets the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
        // All localized image kinds share one icon, and the property is sealed.
        get {
            return _icon;
        }
    }

    /// <summary>
	/// Should appear in the service studio eSpace tree.
	/// </summary>
	public override bool IsShownInESpaceTree {
        get {
            // Localized images appear in the eSpace tree.
            return true;
        }
    }

    /// <summary>
	/// Localized images are not text resources. 
	/// </summary>
	public override bool StoresTextResources {
        get {
            // Although localized, these elements are not treated as text resources.
            return false;
        }
    }

    /// <summary>
    /// Returns true if this object should be taken into account when documenting its father
    /// </summary>
    public override bool DocSummary {
        get {
            // Included when documenting the parent element.
            return true;
        }
    }

    /// <summary>
    /// Constructor is protected.
    /// </summary>
    protected AbstractLocalizedImageKind() { }

    /// <summary>
    /// Loaded once and shared by every derived localized image kind. If the load fails, the type's
    /// static initialization fails with it.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/LocalizedImage.ico");
}

/// <summary>
/// Generic version of AbstractLocalizedImageKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractLocalizedImageKind<ConcreteKindType> : AbstractLocalizedImageKind where ConcreteKindType : AbstractLocalizedImageKind<ConcreteKindType>, new() {
	/// <summary>
    /// Instance of LocalizedImageKind that can be used to make require direct references 
    /// to a LocalizedImageKind object kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Generic version of AbstractMetadataKind.
/// </summary>
public abstract class AbstractMetadataKind<ConcreteKindType> : AbstractMetadataKind where ConcreteKindType : AbstractMetadataKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of MetadataKind that can be used to make require direct references to a
    /// MetadataKind Object Kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractModelFolderKind is the base for all concrete ModelFolder kinds.
/// A folder is used to organize objects in the ServiceStudio eSpace tree in nice little folders.
/// </summary>
public abstract class AbstractModelFolderKind<ConcreteKindType> : AbstractModelFolderKind where ConcreteKindType : AbstractModelFolderKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of ModelFolderKind that can be used to make require direct references to a
    /// ModelFolderKind Object Kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractNamedRecordKind is the base for all concrete NamedRecordKind kinds.
/// </summary>
public abstract class AbstractNamedRecordKind<ConcreteKindType> : AbstractNamedRecordKind where ConcreteKindType : AbstractNamedRecordKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of NamedRecordKind that can be used to make require direct references to a
	/// NamedRecordKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractNodeKind is the base for all concrete Node kinds.
/// </summary>
public abstract class AbstractNodeKind<ConcreteKindType> :AbstractNodeKind where ConcreteKindType: AbstractNodeKind<ConcreteKindType>, new() {
	
	/// <summary>
	/// Instance of NodeKind that can be used to make require direct references to a
	/// NodeKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractNonReferenceWidgetKind is an abstract kind that represents concrete kinds of widget that are not instances, such as value widgets.
/// </summary>
public abstract class AbstractNonReferenceWidgetKind : AbstractWidgetKind {
    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractNonReferenceWidgetKind() { }
}

/// <summary>
/// AbstractNonReferenceWidgetKind is an abstract kind that represents non-reference widget kinds.
/// </summary>
public abstract class AbstractNonReferenceWidgetKind<ConcreteKindType> : AbstractNonReferenceWidgetKind where ConcreteKindType : AbstractNonReferenceWidgetKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Non-reference but web specific widgets (for NR runtime)
/// </summary>
public abstract class AbstractNRWebWidgetKind : AbstractWebWidgetKind {

    /// <summary>
    /// The runtime used by this kind of web/email template value widget.
    /// </summary>
    public override RuntimeKind RuntimeKind {
        // Pins this widget group to the non-reactive web runtime. Derived kinds inherit this
        // unless they override it.
        get {
            return RuntimeKind.NonReactiveWEB;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractNRWebWidgetKind() { }
}

/// <summary>
/// Generic base that gives each concrete non-reactive web widget kind its single shared Instance.
/// Because the base is generic, every closed generic type has its own static field.
/// </summary>
public abstract class AbstractNRWebWidgetKind<ConcreteKindType> : AbstractNRWebWidgetKind where ConcreteKindType : AbstractNRWebWidgetKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Generic version of AbstractObjectKind, the base for all concrete object kinds.
/// </summary>
public abstract class AbstractObjectKind<ConcreteKindType> : AbstractObjectKind where ConcreteKindType : AbstractObjectKind<ConcreteKindType>, new() {
	/// <summary>
	/// Instance of AbstractObjectKind that can be used to make require direct references to 
	/// an AbstractObjectKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractPredefinedRecordKind is the base for all concrete PredefinedRecordKind kinds.
/// </summary>
public abstract class AbstractPredefinedRecordKind<ConcreteKindType> :AbstractPredefinedRecordKind where ConcreteKindType: AbstractPredefinedRecordKind<ConcreteKindType>, new() {
	
	/// <summary>
	/// Instance of PredefinedRecordKind that can be used to make require direct references to a
	/// PredefinedRecordKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractProcessActionKind is the base for all concrete Action kinds.
/// </summary>
public abstract class AbstractProcessActionKind : AbstractElementActionSignatureKind
{
    /// <summary>
    /// Allow process actions to be placed under a Process or ReferenceProcess only
    /// </summary>
    public override bool IsAllowedInKind(AbstractObjectKind parentKind)
    {
        // Only these two exact kind instances are accepted, because the test compares against
        // their shared Instance fields rather than by type. A kind derived from Process that has
        // its own Instance would not match here.
        return BaseIsAllowedInKind(parentKind) &&
                       (parentKind == Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>.Instance ||
                        parentKind == AbstractObjectKind<ReferenceProcess.Kind>.Instance);
    }

    /// <summary>
    /// Handles getting the concrete kind of object's icon.
    /// </summary>
    public sealed override global::ServiceStudio.Model.Icon Icon
    {
        get {
            // All process action kinds share one icon.
            return _icon;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractProcessActionKind() { }

    /// <summary>
    /// Loaded once for the class and shared by every derived process action kind.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ProcessAction.ico");
}

/// <summary>
/// AbstractProcessActionKind is the base for all concrete Action kinds.
/// </summary>
public abstract class AbstractProcessActionKind<ConcreteKindType> : AbstractProcessActionKind where ConcreteKindType : AbstractProcessActionKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractQueryOrderItemKind is the base kind for all concrete OrderByItem kinds.
/// </summary>
public abstract class AbstractQueryOrderItemKind : AbstractObjectKind {
    /// <summary>
    /// Query order items can only be added to simple queries.
    /// </summary>
    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
        // Accepts only the SimpleQuery kind instance. Other query kinds are rejected even if they
        // derive from the same base.
        return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractQueryKind<Nodes.SimpleQuery.Kind>.Instance;
    }

    /// <summary>
    /// Query order items live inside the Order By folder.
    /// </summary>
    protected override string ESpaceTreeFolder {
        get {
            // Order items are grouped in the tree under this folder label.
            return "Order By";
        }
    }

    /// <summary>
    /// Disallows imports of targetkind QueryOrderItem with the parent being the root structure.
    /// </summary>
    protected override bool DisallowImportFromIfRoot {
        get {
            // Order items cannot be imported with the root structure as their parent.
            return true;
        }
    }

    /// <summary>
    /// Constructor is protected.
    /// </summary>
    protected AbstractQueryOrderItemKind() {
    }
}

/// <summary>
/// Generic version of AbstractQueryOrderItemKind.
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractQueryOrderItemKind<ConcreteKindType> : AbstractQueryOrderItemKind where ConcreteKindType : AbstractQueryOrderItemKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of QueryOrderItemKind that can be used to make require direct references to a
    /// QueryOrderItemKind Object Kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractQueryRecord is the kind for all concrete query record kinds.
/// </summary>        
public abstract class AbstractQueryRecordKind : AbstractObjectKind {
	/// <summary>
	/// Gets the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
        get {
            // Query record kinds share a single icon, the same image file used for entities.
            return _icon;
        }
    }

    /// <summary>
    /// Returns the Doc name for this object kind.
    /// </summary>
    public override string DocName {
        get {
            // Documented under the "OutputStructure" name.
            return "OutputStructure";
        }
    }

    /// <summary>
    /// Returns the property descriptor for the expression field. The Navigation Text
    /// is displayed
    /// </summary>
    public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty {
        get {
            // Navigation always goes to the record property descriptor, and derived kinds cannot
            // change this because the property is sealed.
            return AbstractQueryRecord.RecordPropertyDescriptor;
        }
    }

    /// <summary>
    ///  The constructor is protected. Use static instance to gain access to kind object.
    /// </summary>
    protected AbstractQueryRecordKind() { }

    /// <summary>
    /// Loaded once for the class; it uses the same image file as entities.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Entity.ico");
}

/// <summary>
/// Generic version of AbstractQueryRecordKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractQueryRecordKind<ConcreteKindType>: AbstractQueryRecordKind 
 where ConcreteKindType : AbstractQueryRecordKind<ConcreteKindType>, new() 
{
    /// <summary>
    /// Instance of QueryRecordKind that can be used to make require direct references to a
		/// QueryRecordKind Object Kind.
		/// </summary>
		public static readonly ConcreteKindType Instance = new ConcreteKindType();

}

/// <summary>
/// AbstractRecordKind is the base for all concrete Record kinds.
/// A record is a set of fields that are stored together and share the same index.
/// </summary>
public abstract class AbstractRecordKind<ConcreteKindType> :AbstractRecordKind where ConcreteKindType: AbstractRecordKind<ConcreteKindType>, new() {
	
	/// <summary>
	/// Instance of RecordKind that can be used to make require direct references to a
	/// RecordKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Implements AbstractReferenceableDatabaseViewKind
/// </summary>
public abstract class AbstractReferenceableDatabaseViewKind : AbstractDatabaseViewKind {
    /// <summary>
    /// Views can only be instantiated in the root eSpace.
    /// </summary>
    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
        // Views may only be placed directly under the eSpace kind instance. Any other parent is
        // rejected once BaseIsAllowedInKind succeeds.
        return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
    }


    /// <summary>
    /// Constructor is protected.
    /// </summary>
    protected AbstractReferenceableDatabaseViewKind() {

    }
}

/// <summary>
/// Generic version of AbstractReferenceableDatabaseViewKind.
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractReferenceableDatabaseViewKind<ConcreteKindType> : AbstractReferenceableDatabaseViewKind where ConcreteKindType : AbstractReferenceableDatabaseViewKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of DatabaseViewKind that can be used to make require direct references to a
    /// DatabaseViewKind Object Kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Abstract kind for an entity that can be used as a reference by other elements in Service Studio.
/// </summary>
public abstract class AbstractReferenceableEntityKind : AbstractEntityKind {

    /// <summary>
    /// Constructor is protected 
    /// </summary>
    protected AbstractReferenceableEntityKind() { }
}

/// <summary>
/// Generic version of AbstractReferenceableEntityKind 
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractReferenceableEntityKind<ConcreteKindType> : AbstractReferenceableEntityKind where ConcreteKindType : AbstractReferenceableEntityKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of EntityKind that can be used to make require references to an
    /// EntityKind Object Kind. 
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Abstract kind for a static record that can be used as a reference by other elements in Service Studio.
/// </summary>
public abstract class AbstractReferenceableStaticRecordKind : AbstractStaticRecordKind {

    /// <summary>
    /// The records of this kind are to be 
    /// shown in eSpace tree
    /// </summary>
    protected override string ESpaceTreeFolder {
        get {
            // Referenceable static records are grouped under this folder label.
            return "Records";
        }
    }

    /// <summary>
    /// Records of this kind are to be directly shown 
    /// in the service studio eSpace tree.
    /// </summary>
    public override bool IsShownInESpaceTree {
        // Unlike some other record kinds, these records appear directly in the tree.
        get {
            return true;
        }
    }

    /// <summary>
    /// Return the help id for this kind.
    /// </summary>
    public override int HelpId {
        get {
            // Fixed help topic id for referenceable static records.
            return 17060;
        }
    }

    /// <summary>
    /// Returns the name of this object kind in the documentation 
    /// </summary>
    public override string DocName {
        get {
            // Documented as "StaticRecord".
            return "StaticRecord";
        }
    }

    /// <summary>
    /// Constructor is protected 
    /// </summary>
    protected AbstractReferenceableStaticRecordKind() { }
}

/// <summary>
/// Generic version of AbstractReferenceableStaticRecordKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractReferenceableStaticRecordKind<ConcreteKindType> : AbstractReferenceableStaticRecordKind where ConcreteKindType : AbstractReferenceableStaticRecordKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of AbstractReferenceableStaticRecordKind that can be used to make require references to an
    /// AbstractReferenceableStaticRecordKind Object Kind. 
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Abstract kind for a structure attribute that can be used as a reference by other elements in Service Studio.
/// </summary>
public abstract class AbstractReferenceableStructureAttributeKind : AbstractStructureAttributeKind {
    /// <summary>
    /// Constructor is protected.
    /// </summary>
    protected AbstractReferenceableStructureAttributeKind() { }
}

/// <summary>
/// Generic version of AbstractReferenceableStructureAttributeKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractReferenceableStructureAttributeKind<ConcreteKindType> : AbstractReferenceableStructureAttributeKind where ConcreteKindType : AbstractReferenceableStructureAttributeKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of StructureAttributeKind that can be used to make require direct references to a
    /// StructureAttributeKind Object Kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Abstract kind for a structure that can be used as a reference by other elements in Service Studio.
/// </summary>
public abstract class AbstractReferenceableStructureKind : AbstractStructureKind {

    /// <summary>
    /// The kind can be referred
    /// </summary>
    public override bool CountReferers {
            get {
                // Referrers to referenceable structures are counted.
                return true;
            }
        }
    
    /// <summary>
    /// Constructor is protected.
    /// </summary>
    protected AbstractReferenceableStructureKind() { }
}

/// <summary>
/// Generic version of AbstractReferenceableStructureKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractReferenceableStructureKind<ConcreteKindType> : AbstractReferenceableStructureKind where ConcreteKindType : AbstractReferenceableStructureKind<ConcreteKindType>, new() {
    /// <summary>
    /// Instance of StructureKind that can be used to make require direct references to a
    /// StructureKind Object Kind.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractReferenceableWidgetKind is an abstract kind that represents concrete kinds of widget that are instances
/// and can therefore be used as microlayouts
/// </summary>
public abstract class AbstractReferenceableWidgetKind : AbstractNonReferenceWidgetKind {
    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceableWidgetKind() { }
}

/// <summary>
/// AbstractReferenceableWidgetKind is an abstract kind that represents reference widget kinds.
/// </summary>
public abstract class AbstractReferenceableWidgetKind<ConcreteKindType> : AbstractReferenceableWidgetKind where ConcreteKindType : AbstractReferenceableWidgetKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractReferenceActionKind is the base for all concrete referenced Action kinds.
/// </summary>
public abstract class AbstractReferenceActionKind : AbstractActionSignatureKind
{
    /// <summary>
    /// within logic tab
    /// </summary>
    public override string ESpaceTreeTab {
        get {
            // Referenced actions are listed under the Logic tab.
            return "Logic";
        }
    }

    /// <summary>
    /// This kind IS a software unit!
    /// </summary>
    public override bool IsSoftwareUnit {
        get {
            // Marks referenced actions as software units. Derived kinds inherit this unless they
            // override it.
            return true;
        }
    }

    /// <summary>
    /// Actions are not text resources. 
    /// </summary>
    public override bool StoresTextResources {
        get {
            // Referenced actions are not text resources.
            return false;
        }
    }

    /// <summary>
    /// This kind is an top-level reference element (i.e. it doesn't live inside a screen/microlayot or flow).
    /// </summary>
    public override bool IsTopLevelReferenceElement {
        get {
            // Marks referenced actions as top-level reference elements.
            return true;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceActionKind() { 
    }
}

/// <summary>
/// AbstractReferenceActionKind is the base for all concrete referenced Action kinds.
/// </summary>
public abstract class AbstractReferenceActionKind<ConcreteKindType> : AbstractReferenceActionKind where ConcreteKindType : AbstractReferenceActionKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractReferenceActivityKind is the base for all concrete referenced Activity kinds.
/// </summary>
public abstract class AbstractReferenceActivityKind : AbstractObjectKind {

    /// <summary>
    /// Activities can only be placed under reference processes.
    /// </summary>
    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
        // Accepts only the ReferenceProcess kind instance as a parent.
        return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ReferenceProcess.Kind>.Instance;
    }
    
    /// <summary>
    /// Activities are directly shown in the service studio eSpace tree.
    /// </summary>
    public override bool IsShownInESpaceTree {
        get {
            // Referenced activities appear in the eSpace tree.
            return true;
        }
    }

    /// <summary>
    /// Activities are not text resources. 
    /// </summary>
    public override bool StoresTextResources {
        get {
            // Activities are not text resources.
            return false;
        }
    }

	/// <summary>
    /// Returns true if this object should be taken into account when documenting its father
    /// </summary>
    public override bool DocSummary {
        get {
            // Included when documenting the parent reference process.
            return true;
        }
    }

    /// <summary>
    /// This kind is an top-level reference element (i.e. it doesn't live inside a screen/microlayot or flow).
    /// </summary>
    public override bool IsTopLevelReferenceElement {
        get {
            // Marks referenced activities as top-level reference elements.
            return true;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceActivityKind() { }
}

/// <summary>
/// AbstractReferenceActivityKind is the base for all concrete referenced Activity kinds.
/// </summary>
public abstract class AbstractReferenceActivityKind<ConcreteKindType> : AbstractReferenceActivityKind where ConcreteKindType : AbstractReferenceActivityKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Generic base that gives each concrete referenced client action kind its single shared Instance.
/// </summary>
public abstract class AbstractReferenceClientActionKind<ConcreteKindType> : AbstractReferenceClientActionKind where ConcreteKindType : AbstractReferenceClientActionKind<ConcreteKindType>, new() {
	/// <summary>
	/// Instance of ClientActionKind that can be used to make require direct references to a
	/// ClientActionKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Kind for flows that can only be used as an exception handler.
/// </summary>
public abstract class AbstractReferenceFlowExceptionHandlingFlowKind : AbstractObjectKind
{
    /// <summary>
    /// In the ESpace tree within the Interface tab.
    /// </summary>
    public override string ESpaceTreeTab {
        get {
            // Exception handler flow references are listed under the Interface tab.
            return "Interface";
        }
    }
    
    /// <summary>
    /// Should be directly shown in service studio tree.
    /// </summary>
    public override bool IsShownInESpaceTree {
        get {
            // Shown directly in the tree.
            return true;
        }
    }

    /// <summary>
    /// Return the property help id for this kind.
    /// </summary>
    public override int PropertyHelpId {
        get {
            // Both help ids of this kind return 0.
            return 0;
        }
    }

    /// <summary>
    /// Return the help id for this kind.
    /// </summary>
    public override int HelpId {
        get {
            // Returns 0, like PropertyHelpId above.
            return 0;
        }
    }

    /// <summary>
    /// Flows are not text resources. 
    /// </summary>
    public override bool StoresTextResources {
        get {
            // Flows are not text resources.
            return false;
        }
    }

    /// <summary>
    /// Returns the Doc name for this object kind.
    /// </summary>
    public override string DocName {
        get {
            // Documented as "OnExceptionReference".
            return "OnExceptionReference";
        }
    }

    /// <summary>
    /// Returns true if this object should be taken into account when documenting its father
    /// </summary>
    public override bool DocSummary {
        get {
            // Included when documenting the parent element.
            return true;
        }
    }

    /// <summary>
    /// This kind is an top-level reference element (i.e. it is referable because it 
    /// doesn't live inside a screen/microlayot or flow). This is a tag.
    /// </summary>
    public override bool IsTopLevelReferenceElement {
        // Tag that marks the kind as a top-level reference element.
        get {
            return true;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceFlowExceptionHandlingFlowKind() { }
}

/// <summary>
/// Generic version of AbstractReferenceFlowExceptionHandlingFlowKind.
/// </summary>
public abstract class AbstractReferenceFlowExceptionHandlingFlowKind<ConcreteKindType> : AbstractReferenceFlowExceptionHandlingFlowKind where ConcreteKindType : AbstractReferenceFlowExceptionHandlingFlowKind<ConcreteKindType>, new() {

    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Potentially reference, NR specific widget kind that represent the group of NR blocks
/// </summary>
public abstract class AbstractReferenceNRWebWidgetKind : AbstractReferenceWebWidgetKind {
	
    /// <summary>
    /// The runtime used by this kind of web/email template value widget.
    /// </summary>
    public override RuntimeKind RuntimeKind {
        get {
            // Same runtime as AbstractNRWebWidgetKind, but this kind sits on the reference web
            // widget branch.
            return RuntimeKind.NonReactiveWEB;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceNRWebWidgetKind() { }
}

/// <summary>
/// Potentially reference, NR specific widget kind that represent the group of NR blocks
/// </summary>
public abstract class AbstractReferenceNRWebWidgetKind<ConcreteKindType> : AbstractReferenceNRWebWidgetKind where ConcreteKindType : AbstractReferenceNRWebWidgetKind<ConcreteKindType>, new() {

    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractReferenceServerActionKind is the base for all concrete referenced server Action kinds.
/// </summary>
public abstract class AbstractReferenceServerActionKind : AbstractReferenceActionKind
{
	/// <summary>
	/// Handles getting the concrete kind of object's icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
        get {
            // All referenced server action kinds share one icon.
            return _icon;
        }
    }

    /// <summary>
    /// Return the property help id for the referenced action kind.
    /// </summary>
    public override int PropertyHelpId {
        get {
            // Fixed property help id for referenced server actions.
            return 17059;
        }
    }
    
    /// <summary>
    /// Return the help if references for this kind
    /// </summary>
    public override int HelpId {
        get {
            // Fixed help topic id for referenced server actions.
            return 17098;
        }
    }

    /// <summary>
    /// Returns the Doc name for this object kind.
    /// </summary>
    public override string DocName {
        get {
            // Documented as "ActionReference".
            return "ActionReference";
        }
    }

    /// <summary>
    /// Returns true if the documentation offline should only include elements count as referrers by now.
    /// </summary>
    public override bool CountReferers {
        get {
            // Referrers to referenced server actions are counted.
            return true;
        }
    }

    /// <summary>
    /// Returns true if this object should be taken into account when documenting its father
    /// </summary>
    public override bool DocSummary {
        get {
            // Included when documenting the parent element.
            return true;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceServerActionKind() { 
    }

    /// <summary>
    /// Loaded once and shared by every derived referenced server action kind.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
}

/// <summary>
/// AbstractReferenceServerActionKind is the base for all concrete referenced server Action kinds.
/// </summary>
public abstract class AbstractReferenceServerActionKind<ConcreteKindType> : AbstractReferenceServerActionKind where ConcreteKindType : AbstractReferenceServerActionKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Potentially reference server specific widget kind
/// </summary>
public abstract class AbstractReferenceServerWebWidgetKind : AbstractReferenceWebWidgetKind {
	
	/// <summary>
	/// Returns true if this widget is enclosed in an AJAX updatable span. This tells the runtime if this widget can trigger an inline AJAX Request.
	/// </summary>
	public virtual bool EnclosedInAjaxSpan {
                get {
                        // False by default; derived kinds that sit inside an AJAX-updatable span
                        // return true.
                        return false;
                }
        }
	
	/// <summary>
	/// Returns the runtime kind where the widget resides. In this case, it's the web server runtime
	/// </summary>
	public override RuntimeKind RuntimeKind {
            get {
				// Server-side web widgets run in the Server runtime, unlike the NR branch, which
				// uses NonReactiveWEB.
				return RuntimeKind.Server;
            }
        }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceServerWebWidgetKind() { 
	}
}

/// <summary>
/// Potentially reference server web widget kind.
/// </summary>
public abstract class AbstractReferenceServerWebWidgetKind<ConcreteKindType> : AbstractReferenceServerWebWidgetKind where ConcreteKindType : AbstractReferenceServerWebWidgetKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Potentially reference web block kind.
/// </summary>
public abstract class AbstractReferenceWebBlockKind : AbstractObjectKind {

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceWebBlockKind() { }
}

/// <summary>
/// Potentially reference widget kind that has body content
/// </summary>
public abstract class AbstractReferenceWebBlockKind<ConcreteKindType> : AbstractReferenceWebBlockKind where ConcreteKindType : AbstractReferenceWebBlockKind<ConcreteKindType>, new() {

    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Potentially reference web widget kind
/// </summary>
public abstract class AbstractReferenceWebWidgetKind : AbstractReferenceWidgetKind {
	
	/// <summary>
	/// Whether the widget can be used in templates. (NVelocity cannot be used in email files).
	/// </summary>
	public virtual bool NotAllowedInEmail {
                get {
                        // False by default, so a widget is allowed in email unless a derived kind
                        // returns true.
                        return false;
                }
    }

	/// <summary>
	/// Whether the widget should only be used in templates. (NVelocity cannot be used in email files).
	/// </summary>
	public virtual bool OnlyAllowedInEmail {
                get {
                        // False by default. If a derived kind returned true for both this and
                        // NotAllowedInEmail, the two flags would contradict each other.
                        return false;
                }
    }
	
	/// <summary>
	/// Whether the widget can be used in reactive email templates.
	/// </summary>
	public virtual bool AllowedInReactiveEmails {
                get {
                        // Off by default for reactive email templates.
                        return false;
                }
    }

        /// <summary>
        /// Whether the widget should only be used in blocks.
        /// </summary>
        public virtual bool OnlyAllowedInBlocks {
                get {
                        // False by default, so widgets are not restricted to blocks.
                        return false;
                }
        }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceWebWidgetKind() { }
}
/// <summary>
/// Potentially reference web widget kind.
/// </summary>
public abstract class AbstractReferenceWebWidgetKind<ConcreteKindType> : AbstractReferenceWebWidgetKind where ConcreteKindType : AbstractReferenceWebWidgetKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractReferenceWidgetKind is an abstract kind that represents concrete kinds of widget that can be instances 
/// and can therefore only be used as microlayouts.
/// </summary>
public abstract class AbstractReferenceWidgetKind : AbstractWidgetKind
{
	/// <summary>
	/// Whether this widget kind should generate scripting metadata.
	/// </summary>
	public override bool GenerateScriptingMetadata {
            get {
				// Reference widget kinds do not generate scripting metadata, and derived kinds
				// inherit this.
				return false;
			}
		}

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractReferenceWidgetKind() { }
}
/// <summary>
/// AbstractReferenceWidgetKind is an abstract kind that represents reference widget kinds.
/// </summary>
public abstract class AbstractReferenceWidgetKind<ConcreteKindType> : AbstractReferenceWidgetKind where ConcreteKindType : AbstractReferenceWidgetKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractResourceKind is the base for all concrete Resource kinds.
/// </summary>
public abstract class AbstractResourceKind : AbstractObjectKind
{
	/// <summary>
	/// Gets the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
        get {
            // All resource kinds share one icon.
            return _icon;
        }
    }

    /// <summary>
    /// Returns true if this object should be taken into account when documenting its father
    /// </summary>
    public override bool DocSummary {
        get {
            // Included when documenting the parent element.
            return true;
        }
    }

    /// <summary>
    /// Resources are grouped in the tree under this folder label.
    /// </summary>
    protected override string ESpaceTreeFolder {
        get {
            return "Resources";
        }
    }

	/// <summary>
    /// ESpace tree tab
    /// </summary>
    public override string ESpaceTreeTab {
        get {
            // Resources are listed under the Data tab.
            return "Data";
        }
    }
    
	/// <summary>
	/// Resources that live in the model should appear in the service studio eSpace tree.
	/// </summary>
	public override bool IsShownInESpaceTree {
        get {
            // Resources appear in the eSpace tree.
            return true;
        }
    }

	/// <summary>
    /// When importing a resource we show the extended name.
    /// </summary>
    public override bool HasExtendedName {
        get {
            // The extended name is shown for resources.
            return true;
        }
    }

    /// <summary>
	/// Get the create operaction label override.
	/// </summary>
	public override string LabelOverrideForCreateOperation {
            get {
                // The create operation is labeled "Import". No suffix is overridden here, unlike
                // images.
                return "Import";
            }
    }    

    /// <summary>
    /// Return the property help id of the resource kind.
    /// </summary>
    public override int PropertyHelpId {
        get {
            // Fixed property help id for resources.
            return 17020;
        }
    }

    /// <summary>
    /// Get the help id of the resource kind.
    /// </summary>
    public override int HelpId {
        get {
            // Fixed help topic id for resources.
            return 17133;
        }
    }

    /// <summary>
    /// Returns the Doc name for this object kind.
    /// </summary>
    public override string DocName {
        get {
            // Documented as "Resource".
            return "Resource";
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractResourceKind() { }

    /// <summary>
    /// Loaded once and shared by every derived resource kind.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Resource.ico");
}

/// <summary>
/// Generic AbstractResourceKind. 
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractResourceKind<ConcreteKindType>: AbstractResourceKind 
 where ConcreteKindType : AbstractResourceKind<ConcreteKindType>, new() 
{
		
	/// <summary>
	/// Instance of ResourceKind that can be used to make require references to a
	/// ResourceKind Object Kind. 
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractRoleActionKind is the base for all concrete RoleAction kinds.
/// </summary>
public abstract class AbstractRoleActionKind : AbstractElementActionSignatureKind
{
	/// <summary>
    /// Overrides default behaviour to only allow role action node kind to be placed under a RoleKind
    /// </summary>
    public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Accepts any subclass of AbstractRoleKind as parent. A null parentKind makes the
                // type test false.
                return BaseIsAllowedInKind(parentKind) && parentKind is AbstractRoleKind;
            }


    /// <summary>
	/// Gets the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
                get {
                        // All role action kinds share one icon.
                        return _icon;
                }
        }
    
    /// <summary>
    /// This kind is a top-level scope entry.
    /// </summary>
    public override bool IsTopLevelScopeEntry {
        get {
            // Role actions are top-level scope entries.
            return true;
        }
    }
    
    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractRoleActionKind() { }

    /// <summary>
    /// Loaded once and shared by every derived role action kind.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/RoleAction.ico");
}

/// <summary>
/// AbstractRoleActionKind is the base for all concrete RoleAction kinds.
/// </summary>
public abstract class AbstractRoleActionKind<ConcreteKindType> : AbstractRoleActionKind where ConcreteKindType : AbstractRoleActionKind<ConcreteKindType>, new() {
    /// <summary>
    /// Static instance so this kind can have references created to it.
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractRoleKind is the base for all concrete Role kinds.
/// </summary>
public abstract class AbstractRoleKind : AbstractObjectKind
{
	/// <summary>
	/// Gets the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
        get {
            // All role kinds share one icon.
            return _icon;
        }
    }

    /// <summary>
    /// Roles are grouped in the tree under this folder label.
    /// </summary>
    protected override string ESpaceTreeFolder {
        get {
            return "Roles";
        }
    }

    /// <summary>
    /// ESpace tree tab
    /// </summary>
    public override string ESpaceTreeTab {
        get {
            // Roles are listed under the Logic tab.
            return "Logic";
        }
    }

	/// <summary>
	/// Roles should appear in the service studio eSpace tree.
	/// </summary>
	public override bool IsShownInESpaceTree {
        get {
            // Roles appear in the eSpace tree.
            return true;
        }
    }

    /// <summary>
    /// Roles belong to the Platform runtime, not to a web or server runtime.
    /// </summary>
    public override RuntimeKind RuntimeKind {
        get {
            return RuntimeKind.Platform;
        }
    }

    /// <summary>
    /// Return the property help id for this kind.
    /// </summary>
    public override int PropertyHelpId {
        get {
            // Fixed property help id for roles.
            return 15004;
        }
    }

    /// <summary>
    /// Return the help id for this kind.
    /// </summary>
    public override int HelpId {
        get {
            // Fixed help topic id for roles.
            return 17125;
        }
    }

    /// <summary>
    /// Returns the Doc name for this object kind.
    /// </summary>
    public override string DocName {
        get {
            // Documented as "Role".
            return "Role";
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractRoleKind() { }

    /// <summary>
    /// Loaded once and shared by every derived role kind.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Role.ico");
}

/// <summary>
/// Generic version of AbstractRoleKind
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractRoleKind<ConcreteKindType>: AbstractRoleKind 
 where ConcreteKindType : AbstractRoleKind<ConcreteKindType>, new() 
{
		/// <summary>
		/// Instance of RoleKind that can be used to make require direct references to a
		/// RoleKind Object Kind.
		/// </summary>
		public static readonly ConcreteKindType Instance = new ConcreteKindType();
}
 
/// <summary>
/// AbstractSampleRecordAttributeValueKind is the the kind of an AttributeValue element of a sample record.
/// </summary>
public abstract class AbstractSampleRecordAttributeValueKind : AbstractAttributeValueKind{

	/// <summary>
	/// Sample record attribute values shouldn't count as referrers. This is because attribute values are restricted to being used in sample records only.
	/// </summary>
	public override bool CountAsReferer {
        // Sample record attribute values are used only inside sample records, so they are not
        // counted as referrers.
        get {
            return false;
        }
    }
	
    /// <summary>
    /// The constructor is protected. 
    /// </summary>
    protected AbstractSampleRecordAttributeValueKind() { }
}

/// <summary>
/// AbstractSampleRecordAttributeValueKind is the the kind of an AttributeValue element of a sample record. This one is generic.
/// </summary>
/// <typeparam name="ConcreteKindType"></typeparam>
public abstract class AbstractSampleRecordAttributeValueKind<ConcreteKindType>: AbstractSampleRecordAttributeValueKind 
 where ConcreteKindType : AbstractSampleRecordAttributeValueKind<ConcreteKindType>, new()  {
    /// <summary>
    /// Instance of AttributeValueKind that can be used to make require references to this 
    /// Object Kind. 
    /// </summary>
    public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// Generic version of AbstractSampleRecordKind.
/// </summary>
public abstract class AbstractSampleRecordKind<ConcreteKindType> :AbstractSampleRecordKind where ConcreteKindType: AbstractSampleRecordKind<ConcreteKindType>, new() {
	
	/// <summary>
	/// Instance of SampleRecordKind that can be used to make require direct references to a
	/// SampleRecordKind Object Kind.
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractScriptDependencyKind is the abstract base for all ScriptDependency kind.
/// </summary>
public abstract class AbstractScriptDependencyKind<ConcreteKindType> : AbstractScriptDependencyKind where ConcreteKindType : AbstractScriptDependencyKind<ConcreteKindType>, new()
{
	/// <summary>
	/// Instance of ScriptDependencyKind that can be used to make require references to a
	/// ScriptDependencyKind Object Kind. 
	/// </summary>
	public static readonly ConcreteKindType Instance = new ConcreteKindType();
}

/// <summary>
/// AbstractScriptKind is the base for all concrete script kinds.
/// A script is programmable object.
/// </summary>
public abstract class AbstractScriptKind : AbstractObjectKind
{
	/// <summary>
	/// Gets the kind Icon.
	/// </summary>
	public sealed override global::ServiceStudio.Model.Icon Icon {
        get {
            // All script kinds share one icon.
            return _icon;
        }
    }
    
    /// <summary>
    /// Scripts are grouped in the tree under this folder label.
    /// </summary>
    protected override string ESpaceTreeFolder {
        get {
            return "Scripts";
        }
    }

    /// <summary>
    /// ESpace tree tab
    /// </summary>
    public override string ESpaceTreeTab {
        get {
            // Scripts are listed under the Interface tab.
            return "Interface";
        }
    }

	/// <summary>
	/// Scripts that live in the model should appear in the service studio eSpace tree.
	/// </summary>
	public override bool IsShownInESpaceTree {
        get {
            // Scripts appear in the eSpace tree.
            return true;
        }
    }

    /// <summary>
    /// Returns true if this kind represents a software unit that can be compiled and that has a valid source code.
    /// </summary>
    public override bool IsCompilationUnit
    {
        get
        {
            // Scripts are treated as compilation units that have source code.
            return true;
        }
    }

    /// <summary>
    /// The constructor is protected.
    /// </summary>
    protected AbstractScriptKind() { }

    /// <summary>
    /// Unlike the other kinds, this icon is loaded from a .png path. It is still passed through
    /// ToIcon and shared by every derived script kind.
    /// </summary>
    private static global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/JavaScript.png");
}
}
