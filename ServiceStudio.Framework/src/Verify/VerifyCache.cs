using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.Model.Concurrency;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ObjectKeys = BridaNia.ObjectKeys;

namespace ServiceStudio.Verify
{
	/// <summary>
	/// VerifyCache holds VerifyMessage for a given Object.
	/// </summary>
	internal class VerifyCache : IXmlSerializable
	{
		private readonly IModelLock verifyCacheLock;

		/// <summary>
		/// VerifyCache associated Object.
		/// Associations are between AbstractObjects, not IObjects:
		/// Typed Dataset field properties own the VerifyCache, but
		/// this VerifyCache is associated to its Property.
		/// </summary>
		public readonly ObjectKeys.ObjectKey ObjectKey;

		/// <summary>
		/// True when the cache belongs to a property object; DirectMessages then reports its
		/// messages as the parent's own.
		/// </summary>
		public readonly bool BelongsToPropertyObject = false;

		/// <summary>
		/// Used by VerifyCacheAbstractObjectFeature to reset parent VerifyCache when this one changes.
		/// If invalid this is null.
		/// </summary>
		private VerifyCache parentCache;

		/// <summary>
		/// False means the messages are stale and must be rebuilt by Refresh before they are read.
		/// </summary>
		private bool isVerified;

		/// <summary>
		/// If we're valid then have messages or not.
		/// Else the value is not used, but when we are revalidated this flag determines whether to propagate it to the parent.
		/// </summary>
		private bool hasMessages;

		/// <summary>
		/// Our own messages(those that refer to us and not our children).
		/// </summary>	
		private List<VerifyMessage> messages;

		/// <summary>
		/// When we were verified, our children created messages that refer to us.
		/// When we're revalidated we need to add these ones.
		/// </summary>
		private List<VerifyMessage> messagesForChildren;

		/// <summary>
		/// Cache of the children caches that contain messages.
		/// </summary>
		private IList<VerifyCache> childrenCachesWithMessages;

		/// <summary>
		/// Part of the messages that are artificially hidden.
		/// </summary>
		private HashSet<VerifyMessage> hiddenMessages;


		/// <summary>
		/// Only used when the user opens the E-Space, to store the keys the children VerifyCaches that contain messages, until the children are verified.
		/// </summary>
		private string[] childrenCachesWithMessagesKeys;

		#region Public Methods


		/// <summary>
		/// A cache created unverified registers with the owner as invalidated and invalidates a
		/// verified parent, so stale state propagates upward from the start.
		/// </summary>
		public VerifyCache(ESpace ownerESpace, ObjectKeys.ObjectKey objKey, bool belongsToPropertyObject, VerifyCache parentCache, bool isVerified, IModelLock verifyCacheLock)
		{
			this.verifyCacheLock = verifyCacheLock;
			ObjectKey = objKey.AndCheckNotNull();
			BelongsToPropertyObject = belongsToPropertyObject;
			this.parentCache = parentCache;
			this.isVerified = isVerified;
			messagesForChildren = new List<VerifyMessage>();

			if (!isVerified)
			{
				if (parentCache != null && parentCache.isVerified)
					parentCache.Invalidate(ownerESpace);
				ownerESpace.VerifyCacheWasInvalidated(this);
			}
		}


		/// <summary>
		/// Used by VerifyCacheAbstractObjectFeature to reset parent VerifyCache when this one changes.
		/// If invalid this is null.
		/// </summary>
		public VerifyCache ParentCache => parentCache;

		public bool IsVerified => isVerified;

		/// <summary>
		/// If valid returns if has messages or not.
		/// </summary>
		public bool HasMessages
		{
			get
			{
				// hasMessages only means something once verified.
				DebugExtensions.MustBeTrue(isVerified);
				return hasMessages;
			}
		}

		/// <summary>
		/// Returns current validation messages
		/// </summary>
		/// <remarks>
		/// the messages are returned in descending order of depth (leaves are return before their parents)
		/// </remarks>
		public IEnumerable<VerifyMessage> Messages
		{
			get
			{
				// The read lock is held for the whole enumeration, until the caller finishes or
				// disposes the iterator.
				verifyCacheLock.EnterReadLock();
				try
				{
					Stack<VerifyCache> cacheStack = new Stack<VerifyCache>();
					cacheStack.Push(this);

					while (!cacheStack.IsEmpty())
					{
						VerifyCache currentCache = cacheStack.Pop();

						if (currentCache.messages != null)
						{
							foreach (VerifyMessage verifyMessage in currentCache.messages)
							{
								yield return verifyMessage;
							}
						}

						if (currentCache.childrenCachesWithMessages != null)
						{
							//push the children so that the yields are executed ordered by depth
							foreach (VerifyCache childCache in currentCache.childrenCachesWithMessages.AsEnumerable().Reverse())
							{
								DebugExtensions.MustBeTrue(childCache.HasMessages);
								cacheStack.Push(childCache);
							}
						}
					}
				}
				finally
				{
					verifyCacheLock.ExitReadLock();
				}
			}
		}


		protected void AddMessage(VerifyMessage msg)
		{
			verifyCacheLock.DoWriteOperation(() =>
			{
				DebugExtensions.MustBeSet(msg);

				if (messages == null)
					messages = new List<VerifyMessage>();
				messages.Add(msg);
				// Marks this cache and its ancestors as having messages.
				SetHasMessages(this);
			});
		}


		protected void AddChildVerifyCacheWithMessages(VerifyCache childCache)
		{
			verifyCacheLock.DoWriteOperation(() =>
			{
				DebugExtensions.MustBeTrue(childCache.HasMessages);

				//Point the children to use the right parent
				childCache.parentCache = this;

				SetHasMessages(this);
				if (childrenCachesWithMessages == null)
				{
					childrenCachesWithMessages = new List<VerifyCache>();
				}
				childrenCachesWithMessages.Add(childCache);
			});
		}


		private void SetHasMessages(VerifyCache cache)
		{
			verifyCacheLock.DoWriteOperation(() =>
			{
				// Stops at the first ancestor already marked, since everything above it is marked
				// too.
				while (cache != null && cache.hasMessages == false)
				{
					cache.hasMessages = true;
					cache = cache.parentCache;
				}
			});
		}

		/// <summary>
		/// Builds and returns a string with a tree structure of the messages (recursively).
		/// </summary>
		public string MessageTree
		{
			get
			{
				return verifyCacheLock.DoReadOperation(() =>
				{
					StringBuilder msgsStr = new StringBuilder();
					// tabs is a static field shared by all caches and changed during recursion, so
					// output indentation depends on no other MessageTree running at the same time.
					msgsStr.AppendLine(tabs + "Recurse into children of: " + ObjectKey);
					if (messages != null)
					{
						msgsStr.AppendLine(tabs + "Has " + messages.Count + " messages:");
						foreach (VerifyMessage msg in messages)
							msgsStr.AppendLine(tabs + msg.MessageDefinition.Detail);
					}

					if (childrenCachesWithMessages != null)
					{
						msgsStr.AppendLine(tabs + "Has " + childrenCachesWithMessages.Count + " children:");
						tabs += "\t";
						foreach (VerifyCache verifyCacheWithMessages in childrenCachesWithMessages)
						{
							DebugExtensions.MustBeTrue(verifyCacheWithMessages.HasMessages);
							msgsStr.Append(verifyCacheWithMessages.MessageTree);
						}
						tabs = tabs.Substring(1);
					}

					return msgsStr.ToString();
				});
			}
		}

		private static string tabs = String.Empty;

		public void Refresh(AbstractObject obj)
		{
			// Skips the work when already verified, unless the cache still holds messages for an
			// object now set to skip validation.
			if (isVerified && (!HasMessages || !obj.SkipValidation))
				return;

			// The owner can defer refreshes; the cache then stays unverified until a later call.
			if (!obj.OwnerESpace.CanRefreshVerifyCacheNow)
				return;

			verifyCacheLock.DoWriteOperation(() =>
			{
				InnerRefresh(obj);
			});
		}


		private void InnerRefresh(AbstractObject obj)
		{
			DebugExtensions.MustBeEqualTo(obj.Key, ObjectKey);

			// Checked again under the write lock, since another thread may have verified the cache
			// meanwhile.
			if (isVerified && !(HasMessages && obj.SkipValidation))
				return;

			// Saves the hidden flags of the current messages into hiddenMessages before clearing,
			// so they can be reapplied below.
			ResetMessages();

			//Check it's own messages...
			if (!obj.SkipValidation)
			{
				obj.InnerVerify(delegate(VerifyMessage msg)
				{
					msg.UnLUV(); //This is here for backwards compatibility with modules created in ST 3.0.17 aprox.
                    AbstractObject parent = msg.ObjectIdentifier == null ? null : msg.ObjectIdentifier.TryGetAbstractObject();
					// A message about a direct child is kept for that child, and the child's cache
					// is invalidated so it picks the message up when refreshed.
					if (parent != null && parent.GetParent() == obj)
					{
						messagesForChildren.Add(msg);
						parent.InvalidateSelfVerifyCache();
					}
					else
						AddMessage(msg);
				});
				// Takes back the messages the parent produced about this object during its own
				// verification.
				if (ParentCache != null)
				{
					//Re-add the messages related with our own object.
					foreach (VerifyMessage msg in ParentCache.messagesForChildren.Where(msg => msg.ObjectIdentifier == obj.Id))
						AddMessage(msg);
				}
			}

			//Mark all messages that should be hidden...
			if (hiddenMessages != null)
			{
				if (messages != null)
					messages.Where(msg => hiddenMessages.Contains(msg)).Apply(msg => msg.InnerSetHidden(true, false, false));
				hiddenMessages.Where(msg => messages == null || !messages.Contains(msg)).Apply(msg => msg.InnerSetHidden(false, true, false));
			}
			hiddenMessages = null;


			//Recursively parse children...
			(from o in obj.DirectChildren.ToArray()
			 where o.NeedsVerifyCache
			 select o).Apply(delegate(AbstractObject o)
						{
							o.VerifyCache.InnerRefresh(o);
						});
			//Set the new messges (depth first all the way from the root, so we don't create a message and them remove it because of it's children)
			(from o in obj.DirectChildren
			 where (o.AbstractObjectKind.AffectsParentValidity && o.NeedsVerifyCache && o.VerifyCache.IsVerified && o.VerifyCache.HasMessages)
			 orderby o ascending
			 select o).Apply(o => AddChildVerifyCacheWithMessages(o.VerifyCache));

			// Set only after children are linked, so readers never see a verified cache with
			// missing children.
			isVerified = true;
			(obj).OwnerESpace.VerifyCacheWasValidated(this);
		}


		public IEnumerable<VerifyMessage> DirectMessages
		{
			get
			{
				verifyCacheLock.EnterReadLock();
				try
				{
					if (messages != null)
					{
						foreach (VerifyMessage msg in messages)
							yield return msg;
					}
					if (childrenCachesWithMessages != null)
					{
						// Only property-object children are included, as they count as part of
						// this object.
						foreach (VerifyCache cache in childrenCachesWithMessages.Where(cache => cache.BelongsToPropertyObject))
						{
							if (cache.messages != null)
							{
								foreach (VerifyMessage msg in cache.Messages)
									yield return msg;
							}
						}
					}
				}
				finally
				{
					verifyCacheLock.ExitReadLock();
				}
			}
		}


		public IEnumerable<VerifyMessage> OwnHiddenMessages
		{
			get
			{
				verifyCacheLock.EnterReadLock();
				try
				{
					// When unverified, the hidden messages waiting to be reapplied are returned
					// instead.
					if (IsVerified)
					{
						if (messages != null)
						{
							foreach (VerifyMessage msg in messages)
								if (msg.IsHidden)
									yield return msg;
						}
					}
					else if (hiddenMessages != null)
					{
						foreach (VerifyMessage verifyMessage in hiddenMessages)
							yield return verifyMessage;
					}
				}
				finally
				{
					verifyCacheLock.ExitReadLock();
				}
			}
		}
		#endregion


		#region Internal Methods

        internal IEnumerable<VerifyMessage> OwnMessages => messages;

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		public VerifyCache(IObjectAttributeReader loader, IModelLock verifyCacheLock)
		{
			this.verifyCacheLock = verifyCacheLock;
			ObjectKey = ObjectKeys.ObjectKey.Parse(loader.GetString(FrameworkConstants.Properties.VerifyMessageObjectKey));
			BelongsToPropertyObject = loader.GetBoolean(FrameworkConstants.Properties.VerifyMessageBelongsToPropertyObject);
			// A loaded cache counts as verified with messages; OnAfterLoad then links its children
			// from the saved keys.
			isVerified = true;
			hasMessages = true;
			messagesForChildren = new List<VerifyMessage>();
		}

		void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader) { }

		void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader) { }

		void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver)
		{
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageObjectKey, ObjectKey, true);
			saver.AddAttribute(FrameworkConstants.Properties.VerifyMessageBelongsToPropertyObject, BelongsToPropertyObject);
		}

		void IXmlSerializable.SavePropertyElements(IXmlSerializer saver) { }

		void IXmlSerializable.LoadChildren(IXmlDeserializer loader)
		{
			loader.LoadChildren<VerifyMessage>("VerifyMessages",
				() =>
				{
					// The element tag chooses the message type; every other tag loads as a plain
					// VerifyMessage.
					VerifyMessage msg = loader.CurrentElementTagName == nameof(TextualVerifyMessage) ? new TextualVerifyMessage() : new VerifyMessage();
					AddMessage(msg);
					return msg;
				});
			this.childrenCachesWithMessagesKeys = loader.GetElementValues(FrameworkConstants.Properties.ChildCache);
		}

		public void OnAfterLoad(ESpace eSpace)
		{
			if (messages != null)
			{
				// Old versions (out-of-scope) of ST had this bug, where messages had empty GUID. We will remove them while loading.
				messages.Where(msg => msg.MessageId == null).ToArray().Apply(msg => messages.Remove(msg));
			}
			// Children are linked after load because every cache must exist before it can be
			// looked up by key.
			if (!(childrenCachesWithMessagesKeys.IsEmpty()))
			{
				if (childrenCachesWithMessages == null)
				{
					childrenCachesWithMessages = new List<VerifyCache>(childrenCachesWithMessagesKeys.Length);
				}

				foreach (string cacheKey in childrenCachesWithMessagesKeys)
				{
					VerifyCache childCache = eSpace.GetVerifyCache(ObjectKeys.ObjectKey.Parse(cacheKey));
					AddChildVerifyCacheWithMessages(childCache);
				}


			}
		}

		void IXmlSerializable.SaveChildren(IXmlSerializer saver)
		{
			saver.SaveChildren<VerifyMessage>("VerifyMessages", messages ?? Enumerable.Empty<VerifyMessage>());
			//the cache will refresh the childrenCaches
			if (childrenCachesWithMessages != null)
			{
				childrenCachesWithMessages.Apply(delegate(VerifyCache childCache)
				{
					// Only child keys are saved; the child caches are saved on their own.
					saver.AddElement(FrameworkConstants.Properties.ChildCache, childCache.ObjectKey, true);
				});
			}
		}

		string IXmlSerializable.TagName => "VerifyCache";

        public override string ToString()
		{
			string msgsStr = "{";
			if (messages != null)
				messages.Apply(msg => msgsStr += msg + ", ");
			msgsStr = msgsStr.TrimEnd(' ', ',');
			msgsStr += "}";

			string childrenCachesStr = "{";
			if (childrenCachesWithMessages != null)
				childrenCachesWithMessages.StrCat(", ");
			childrenCachesStr += "}";

			string str = "Object Key: {0}, Is Verified: {1}, Messages: {2}, ChildrenCaches: {3}".F(ObjectKey, isVerified, msgsStr, childrenCachesStr);
			return str;
		}


		public void InnerInvalidate(ESpace ownerESpace)
		{
			verifyCacheLock.DoWriteOperation(() =>
			{
				isVerified = false;
				ownerESpace.VerifyCacheWasInvalidated(this);
				ResetMessages();
				// Invalidation climbs only while parents are verified, so it stops at the first
				// already-invalid ancestor.
				if (parentCache != null && parentCache.isVerified)
					parentCache.InnerInvalidate(ownerESpace);
				if (childrenCachesWithMessages != null)
					childrenCachesWithMessages.Clear();
			});
		}


		public void SetHiddenMessages(ESpace ownerESpace, IEnumerable<VerifyMessage> newHiddenMessages)
		{
			verifyCacheLock.DoWriteOperation(() =>
			{
				// A verified cache is cleared and invalidated first, so the new hidden set is
				// applied on the next refresh.
				if (IsVerified)
				{
					DebugExtensions.MustNotBeSet(hiddenMessages);

					//Clear current messages, and mark as invalid to regenerate from now on.
					if (messages != null && !messages.IsEmpty())
					{
						//Because this is a hard reset all message will be lost...
						messages.Clear();
					}
					Invalidate(ownerESpace);
				}

				if (hiddenMessages == null)
					hiddenMessages = new HashSet<VerifyMessage>();

				//Mark messages
				foreach (VerifyMessage msg in newHiddenMessages)
					msg.AddToHiddenMessages(hiddenMessages);
			});
		}

		public void Invalidate(ESpace ownerESpace)
		{
			if (isVerified)
			{
				// Records the invalidation as an operation before changing state, and only for a
				// verified cache.
				Operations.CreateInvalidateVerifyCache((ownerESpace), ObjectKey);
				InnerInvalidate(ownerESpace);
			}
		}


		/// <summary>
		/// Returns if a message was added to the hide list.
		/// </summary>
		public bool InnerAddHiddenMessage(VerifyMessage hiddenMessage)
		{
			return verifyCacheLock.DoWriteOperation(() =>
			{
				DebugExtensions.MustBeFalse(IsVerified);
				DebugExtensions.MustBeTrue(messages == null || messages.IsEmpty()); //If verified it should have removed all the hidden messages...

				if (hiddenMessages != null)
					return hiddenMessages.Add(hiddenMessage);
				else
				{
					hiddenMessages = new HashSet<VerifyMessage> { hiddenMessage };
					return true;
				}
			});
		}


		/// <summary>
		/// Returns if a message was removed from the hide list.
		/// </summary>
		public bool InnerRemoveHiddenMessage(VerifyMessage hiddenMessage)
		{
			return verifyCacheLock.DoWriteOperation(() =>
			{
				DebugExtensions.MustBeFalse(IsVerified);
				DebugExtensions.MustBeTrue(messages == null || messages.IsEmpty()); //If verified it should have removed all the hidden messages...

				return hiddenMessages != null && hiddenMessages.Remove(hiddenMessage);
			});
		}


		private void ResetMessages()
		{
			verifyCacheLock.DoWriteOperation(() =>
			{
				if (messages != null && !messages.IsEmpty())
				{
					DebugExtensions.MustNotBeSet(hiddenMessages);
					// Keeps the hidden flags of the old messages so InnerRefresh can restore them.
					hiddenMessages = messages.Where(msg => msg.IsHidden).LegacyToHashSet();
					messages.Clear();
				}
				hasMessages = false;
				if (childrenCachesWithMessages != null)
					childrenCachesWithMessages.Clear();
				if (!messagesForChildren.IsEmpty())
					messagesForChildren.Clear();
			});
		}
		#endregion

		#region Overrides
		public override bool Equals(object obj)
		{
			// Caches are equal when their object keys match, whatever their contents.
			return (obj as VerifyCache)?.ObjectKey == ObjectKey;
		}

		public override int GetHashCode()
		{
			return ObjectKey.GetHashCode();
		}
		#endregion
	}
}
