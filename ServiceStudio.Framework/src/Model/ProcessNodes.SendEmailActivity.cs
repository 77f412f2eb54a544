/*
 * Exposes a process node that sends email through the BridaNia model interfaces, using explicit
 * members that forward to the node's own properties and setters. Each private Set method follows
 * one sequence. It compares the values, takes the write lock, records the change through
 * Operations.CreateChangeField, assigns the field and raises OnPropertyUpdate, then releases the
 * lock in a finally block. The email screen setter also keeps referer links and a remembered
 * previous value in step. That previous value is in turn registered as a named reference in the
 * eSpace. The rest supplies the property descriptor list, descriptor lookup by name, validation,
 * visitor dispatch and the child collections for each element type.
 */
using COL = C5;

using GoldParser;

using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.ModelFeatures;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Undo;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using BridaNia.Model.UI.Web;
using BridaNia.Model.Processes;
using EnterpriseModelAPI = ServiceStudio.Model.API;

namespace ServiceStudio.Model;

public static partial class ProcessNodes
{

#region class SendEmailActivity

public sealed partial class SendEmailActivity : BridaNia.Model.Processes.Nodes.IProcessNode
{
	/// <summary>
	/// Holds the email screen that was lost when its reference was replaced. While set, it is
	/// registered with the owning eSpace as a named reference.
	/// </summary>
	private PreviousValue _previousEmailScreenValue;
	/// <summary>
	/// Cache for the descriptor array built by the first read of Properties and reused afterwards.
	/// </summary>
	private IEnumerable<PropertyDescriptor> properties;
	// IFlowNode interface methods

	BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata 
	{ get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata,AbstractMetadata>(delegate() { return this.Metadata; }, delegate(AbstractMetadata c){ return c; }); } }
	
	/// <summary>
	/// Returns an empty sequence when the node has no TextResources object.
	/// </summary>
	IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
	{ get{ return TextResources != null ? TextResources.Resources : System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
	
	/// <summary>
	/// Creates metadata parented to this node, passing a null second argument and managedBy as the
	/// only extra creation argument.
	/// </summary>
	T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
	{ return ModelFactory.Create<T>(this, null, name, new object[] { managedBy }); }
	
	/// <summary>
	/// The API culture enum is converted to a CultureInfo before the translation is stored.
	/// </summary>
	void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
	{ CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
	
	void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
	{ CreateOrUpdateTranslationBehavior(id, behavior); }
	
	
	
	// IProcessNode interface methods

	IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.Connectors
	{ get { return Links.OfV1Type<BridaNia.Model.Processes.IProcessConnector>(); } }
	
	string BridaNia.Model.Processes.Nodes.IProcessNode.CreatedBy
	{ get { return CreatedBy; } set { CreatedBy = value; } }
	
	IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.IncomingConnectors
	{ get { return InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>(); } }
	
	string BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedBy
	{ get { return LastMergedBy; } set { LastMergedBy = value; } }
	
	System.DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedDate
	{ get { return LastMergedDate; } set { LastMergedDate = value; } }
	
	string BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedBy
	{ get { return LastModifiedBy; } set { LastModifiedBy = value; } }
	
	System.DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedDate
	{ get { return LastModifiedDate; } set { LastModifiedDate = value; } }
	
	
	
	
	
	// ISendEmailNode interface methods

	BridaNia.Model.IExpression BridaNia.Model.Processes.Nodes.ISendEmailNode.Bcc
	{ get { return BCC; } }
	
	void BridaNia.Model.Processes.Nodes.ISendEmailNode.SetBcc(string value)
	{ SetBCC(value); }

	BridaNia.Model.IExpression BridaNia.Model.Processes.Nodes.ISendEmailNode.Cc
	{ get { return CC; } }
	
	void BridaNia.Model.Processes.Nodes.ISendEmailNode.SetCc(string value)
	{ SetCC(value); }
	
	string BridaNia.Model.Processes.Nodes.ISendEmailNode.Description
	{ get { return Description; } set { Description = value; } }
	
	/// <summary>
	/// An incoming IWebEmail must cast to EmailScreen. TryCast is given "Email" as the property
	/// name, and the result goes through the EmailScreen property.
	/// </summary>
	BridaNia.Model.UI.Web.IWebEmail BridaNia.Model.Processes.Nodes.ISendEmailNode.Email
	{ get { return EmailScreen; } set { EmailScreen = this.TryCast<Nodes.EmailScreen>(value, "Email"); } }
	
	BridaNia.Model.IExpression BridaNia.Model.Processes.Nodes.ISendEmailNode.From
	{ get { return From; } }
	
	void BridaNia.Model.Processes.Nodes.ISendEmailNode.SetFrom(string value)
	{ SetFrom(value); }

	string BridaNia.Model.Processes.Nodes.ISendEmailNode.Label
	{ get { return Label; } set { Label = value; } }
	
	/// <summary>
	/// The API's LogContent is the node's StoreContent flag.
	/// </summary>
	bool BridaNia.Model.Processes.Nodes.ISendEmailNode.LogContent
	{ get { return StoreContent; } set { StoreContent = value; } }
	
	/// <summary>
	/// Setting the name through the API goes through SetName, so the value is normalized and
	/// checked for clashes.
	/// </summary>
	string BridaNia.Model.Processes.Nodes.ISendEmailNode.Name
	{ get { return Name; } set { SetName(value); } }
	
	/// <summary>
	/// Filled by GetTargets on the first read of Targets through the ref parameter, then reused on
	/// later reads.
	/// </summary>
	private API.CollectionOfModelObjects<AbstractLink, BridaNia.Model.Processes.Nodes.IProcessNode> targetsWrapper;

	System.Collections.Generic.ICollection<BridaNia.Model.Processes.Nodes.IProcessNode> BridaNia.Model.Processes.Nodes.ISendEmailNode.Targets
	{ get { return this.GetTargets<BridaNia.Model.Processes.Nodes.IProcessNode>(ref this.targetsWrapper); } }
	
	BridaNia.Model.IExpression BridaNia.Model.Processes.Nodes.ISendEmailNode.To
	{ get { return To; } }
	
	void BridaNia.Model.Processes.Nodes.ISendEmailNode.SetTo(string value)
	{ SetTo(value); }

	/// <summary>
	/// Only arguments that implement IArgument are exposed.
	/// </summary>
	IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.Processes.Nodes.ISendEmailNode.Arguments
	{ get { return Arguments.OfType<BridaNia.Model.IArgument>(); } }

	
	// IProcessNodeSignature interface methods

	string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy
	{ get { return CreatedBy; } }
	
	string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy
	{ get { return LastMergedBy; } }
	
	System.DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate
	{ get { return LastMergedDate; } }
	
	string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy
	{ get { return LastModifiedBy; } }
	
	System.DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate
	{ get { return LastModifiedDate; } }




	public sealed override AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind
	{
		// Returns the shared singleton kind for SendEmailActivity.
		get { return AbstractNamedProcessActivityKind<Kind>.Instance; }
	}
	
	



	#region Name
		
	private void SetName(String value, SetReason reason)
	{
		// The name is normalized before any comparison, so a value that differs only in what this
		// normalization removes counts as unchanged.
		value = value.FixEmptyStringAndRemoveNewLines();
		
		// Only user edits are renamed to avoid clashes. Other reasons keep the normalized value as
		// given.
		if (reason == SetReason.PropertyChanged)
			value = NameClash(this, value);
                
        // An unchanged name takes no lock, records nothing and raises no notification.
        if (_name != value)
        {
            EnterWriteLock();
	        try 
	        {
				// The before-change callback sees the current name and the new value before the
				// field changes, unless the eSpace suppresses it.
				if (!OwnerESpace.SkipOnBeforeNameChange)
				{
					CallOnBeforeNameChange(Name, value, reason);
				}

                // The change is recorded while the field still holds the old name.
                Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                _name = value;
                OnPropertyUpdate(NamePropertyMetadata);
		    }
		    finally
		    {
		    	// The lock is released even when the callback or the notification throws.
		    	ExitWriteLock();
		    }
        }
    }
    /// <summary>
    /// Public calls use PropertyChanged, so clash resolution always applies to them.
    /// </summary>
    public void SetName(String value) { SetName(value, SetReason.PropertyChanged); }

    #endregion
    



    

	#region From
		
	private void SetFrom(AbstractExpression value, SetReason reason)
	{
        // Equal values skip the lock, the record and the notification.
        if (_from != value)
        {
            EnterWriteLock();
	        try 
	        {
                Operations.CreateChangeField(this, _fromGetter, _fromSetter, FromPropertyDescriptor.PropertyCSharpType);
                _from = value;
                // The new expression is stored and recorded either way. SkipPropertyUpdate only
                // decides whether the notification is raised.
                if (!SkipPropertyUpdate(value))
                	OnPropertyUpdate(FromPropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }

    #endregion
    

    
	#region To
		
	/// <summary>
	/// Same sequence as SetFrom, applied to the To expression.
	/// </summary>
	private void SetTo(AbstractExpression value, SetReason reason)
	{
        if (_to != value)
        {
            EnterWriteLock();
	        try 
	        {
                Operations.CreateChangeField(this, _toGetter, _toSetter, ToPropertyDescriptor.PropertyCSharpType);
                _to = value;
                if (!SkipPropertyUpdate(value))
                	OnPropertyUpdate(ToPropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }

    #endregion
    
	#region CC
		
	/// <summary>
	/// Same sequence as SetFrom, applied to the CC expression.
	/// </summary>
	private void SetCC(AbstractExpression value, SetReason reason)
	{
        if (_cc != value)
        {
            EnterWriteLock();
	        try 
	        {
                Operations.CreateChangeField(this, _ccGetter, _ccSetter, CCPropertyDescriptor.PropertyCSharpType);
                _cc = value;
                if (!SkipPropertyUpdate(value))
                	OnPropertyUpdate(CCPropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }

    #endregion
    
	#region BCC
		
	/// <summary>
	/// Same sequence as SetFrom, applied to the BCC expression.
	/// </summary>
	private void SetBCC(AbstractExpression value, SetReason reason)
	{
        if (_bcc != value)
        {
            EnterWriteLock();
	        try 
	        {
                Operations.CreateChangeField(this, _bccGetter, _bccSetter, BCCPropertyDescriptor.PropertyCSharpType);
                _bcc = value;
                if (!SkipPropertyUpdate(value))
                	OnPropertyUpdate(BCCPropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }

    #endregion
    

    #region StoreContent
		
	/// <summary>
	/// Unlike the expression setters, a changed flag always raises the notification.
	/// </summary>
	private void SetStoreContent(bool value, SetReason reason)
	{
        if (_storeContent != value)
        {
            EnterWriteLock();
	        try 
	        {
                Operations.CreateChangeField(this, _storeContentGetter, _storeContentSetter, StoreContentPropertyDescriptor.PropertyCSharpType);
                _storeContent = value;
                OnPropertyUpdate(StoreContentPropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }

    #endregion
	
	#region EmailScreen
		
	private void SetEmailScreen(Nodes.EmailScreen value, SetReason reason)
	{
        if (_emailScreen != value)
        {
            EnterWriteLock();
	        try 
	        {
				// The old screen is kept so its referer link and the remembered previous value can
				// be updated after the assignment.
				var oldValue = _emailScreen;
                Operations.CreateChangeField(this, _emailScreenGetter, _emailScreenSetter, EmailScreenPropertyDescriptor.PropertyCSharpType);
                _emailScreen = value;
				// The new screen gains this node as a referer before the old screen loses it.
				if(_emailScreen != null)
					_emailScreen.AddReferer(this);
				if(oldValue != null)
					oldValue.RemoveReferer(this);
				// Assigning a screen clears any remembered previous value. A clear to null caused
				// by ReferenceReplaced on a live node remembers the old screen. A plain clear to
				// null leaves the previous value as it was.
				if(value != null)
					PreviousEmailScreenValue = null;
				else if(reason == SetReason.ReferenceReplaced && !IsZombie)
					PreviousEmailScreenValue = new PreviousValue(this, oldValue);
                OnPropertyUpdate(EmailScreenPropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }
	#endregion
				
	#region PreviousEmailScreenValue
		
	private void SetPreviousEmailScreenValue(PreviousValue value, SetReason reason)
	{
        if (_previousEmailScreenValue != value)
        {
            EnterWriteLock();
	        try 
	        {
				 // The old value is unregistered before the change is recorded and the new one is
				 // registered after it. The eSpace therefore tracks only the current value for
				 // this node.
				 if (_previousEmailScreenValue != null) OwnerESpace.UnregisterNamedReference(this, _previousEmailScreenValue);
                Operations.CreateChangeField(this, _previousEmailScreenValueGetter, _previousEmailScreenValueSetter, PreviousEmailScreenValuePropertyDescriptor.PropertyCSharpType);
                _previousEmailScreenValue = value;
				 if (_previousEmailScreenValue != null) OwnerESpace.RegisterNamedReference(this, _previousEmailScreenValue);
                OnPropertyUpdate(PreviousEmailScreenValuePropertyMetadata);
		    }
		    finally
		    {
		    	ExitWriteLock();
		    }
        }
    }

    /// <summary>
    /// The setter is private, so the value changes only from inside this class, as SetEmailScreen
    /// does.
    /// </summary>
    public PreviousValue PreviousEmailScreenValue { get { return _previousEmailScreenValue; }
                                          private set { SetPreviousEmailScreenValue(value, SetReason.PropertyChanged); } }
	#endregion
			

	#region Visitor initial node approach
	
	[DebuggerNonUserCode]
	public sealed override void Accept(Visitor visitor) 
	{
		// Double dispatch lets the visitor pick its overload for SendEmailActivity.
		visitor.Visit(this);
	}
	
	[DebuggerNonUserCode] 
	protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
	{
		// Returns the visitor's decision for entering this node.
		return visitor.OnEnter(this);
	}
	
	[DebuggerNonUserCode] 
	protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
	{
		visitor.OnExit(this);
	}
	
	#endregion

	public override IEnumerable<PropertyDescriptor> Properties
	{
		get
		{
			if (properties == null)
			{
				// Built once: the base properties come first, then these eight descriptors in the
				// order shown. Later reads return the same array.
				properties = base.Properties.Concat(new PropertyDescriptor[] {
					NamePropertyDescriptor,				
					FromPropertyDescriptor,
					ToPropertyDescriptor,
					CCPropertyDescriptor,
					BCCPropertyDescriptor,
					StoreContentPropertyDescriptor,
					EmailScreenPropertyDescriptor,
					PreviousEmailScreenValuePropertyDescriptor
				}).ToArray();
			}
			return properties;
		}
	}
	
	public override PropertyDescriptor GetPropertyByName(string name)
	{
        // These names are checked before the base lookup, so they resolve to this class's
        // descriptors.
        if (name == NamePropertyDescriptor.Name)
            return NamePropertyDescriptor;
		if (name == FromPropertyDescriptor.Name)
			return FromPropertyDescriptor;
		if (name == ToPropertyDescriptor.Name)
			return ToPropertyDescriptor;
		if (name == CCPropertyDescriptor.Name)
			return CCPropertyDescriptor;
		if (name == BCCPropertyDescriptor.Name)
			return BCCPropertyDescriptor;
		if (name == StoreContentPropertyDescriptor.Name)
			return StoreContentPropertyDescriptor;
		if (name == EmailScreenPropertyDescriptor.Name)
			return EmailScreenPropertyDescriptor;
		if (name == PreviousEmailScreenValuePropertyDescriptor.Name)
			return PreviousEmailScreenValuePropertyDescriptor;
		return base.GetPropertyByName(name);
	}

	protected override void ValidateProperties(Action<VerifyMessage> addMessage)
	{
		base.ValidateProperties(addMessage);
		// From, To, CC and BCC get full validation, while the email screen is only checked as
		// mandatory. Name, StoreContent and the previous value are not validated here.
		FromPropertyDescriptor.Validate(this, addMessage);
		ToPropertyDescriptor.Validate(this, addMessage);
		CCPropertyDescriptor.Validate(this, addMessage);
		BCCPropertyDescriptor.Validate(this, addMessage);
		EmailScreenPropertyDescriptor.ValidateMandatory(this, addMessage);
	}

	[DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
	{
		// This is an iterator, so nothing runs until the result is enumerated. Each recognized
		// type yields its collections and stops. For example, IIntermediateObject yields Metadata,
		// Arguments and Links.
		if(typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return ArgumentsCollectionMetadata; yield return LinksCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IObjectWithMetadata)) { yield return LinksCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IReferenceableElement)) { yield return ArgumentsCollectionMetadata; yield break; }
		
		// Reached only for an unrecognized type. That case yields no collections and calls this
		// check instead.
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

	[DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
	{
		if(typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
		// The direct variant matches the one above except for IIntermediateObject, which leaves
		// out Links here.
		if(typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IObjectWithMetadata)) { yield return LinksCollectionMetadata; yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return ArgumentsCollectionMetadata; yield break; }
		if(typeof(Type) == typeof(IReferenceableElement)) { yield return ArgumentsCollectionMetadata; yield break; }
		
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
	}
}

#endregion


}
