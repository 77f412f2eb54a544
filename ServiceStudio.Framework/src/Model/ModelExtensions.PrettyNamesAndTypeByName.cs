using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace ServiceStudio.Model
{
	public static partial class ModelExtensions
	{
		public static String GetPrettyNamePlural(this AbstractNamedRecord record)
		{
			AbstractEntity entity = record as AbstractEntity;
			if (entity != null)
			{
				return GetEntityPrettyNamePlural(entity);
			}

			// Entities take the stricter path with an underscore check. Other records only get
			// FixName applied to the pluralized pretty name.
			return GetPrettyNamePluralAllowingInvalidChars(record).FixName();
		}

		private static Int32 UnderscoresIn(String s)
		{
			return s.Where(c => c == '_').Count();
		}

		private static String GetEntityPrettyName(this AbstractEntity entity)
		{
			String prettyName = GetPrettyNameAllowingInvalidChars(entity).FixName();
			// When FixName yields an empty name, or one with more underscores than the declared
			// pretty name (or Name when that is null), the entity's own Name is used.
			if (StringUtils.IsEmpty(prettyName) || UnderscoresIn(prettyName) > UnderscoresIn(entity.PrettyName ?? entity.Name))
			{
				prettyName = entity.Name;
			}

			return prettyName;
		}

		private static String GetEntityPrettyNamePlural(AbstractEntity entity)
		{
			String prettyNamePlural = GetPrettyNamePluralAllowingInvalidChars(entity).FixName();
			// The underscore check treats a pretty plural that gained underscores from FixName as
			// worse than the source name, and falls back to pluralizing the raw Name.
			if (StringUtils.IsEmpty(prettyNamePlural) || UnderscoresIn(prettyNamePlural) > UnderscoresIn(entity.PrettyNamePlural ?? entity.Name))
			{
				prettyNamePlural = Pluralizer.ToPlural(entity.Name);
			}

			return prettyNamePlural;
		}

		public static String GetPrettyNamePluralAllowingInvalidChars(this AbstractNamedRecord record)
		{
			AbstractEntity entity = record as AbstractEntity;
			// An explicit PrettyNamePlural wins over pluralizing the singular pretty name. An
			// empty one counts as unset.
			if (entity != null && !StringUtils.IsEmpty(entity.PrettyNamePlural))
			{
				return entity.PrettyNamePlural;
			}

			return Pluralizer.ToPlural(GetPrettyNameAllowingInvalidChars(record));
		}

		/// <summary>
		/// The name split into words for display, as StringUtils.ToLabel does, with a trailing "Id"
		/// kept as a word of its own ("CustomerId" gives "Customer Id").
		/// </summary>
		public static string ToLabelAllowingIdSuffix(this string name)
		{
			return name.ToLabel();
		}

		public static string CalculatePrettyNameAllowingInvalidChars(this string objectName)
		{
			string prettyName;
			// A name with no lowercase letters, such as all caps, is lowered before PascalCase so
			// it is not kept as one unbroken upper-case word.
			if (objectName.Any(c => char.IsLower(c)))
			{
				prettyName = objectName.ToPascalCase();
				return Pluralizer.ToSingular(prettyName).ToLabelAllowingIdSuffix();
			}
			else
			{
				prettyName = objectName.ToLower().ToPascalCase();
				return Pluralizer.ToSingular(prettyName).ToLabelAllowingIdSuffix();
			}
		}

		public static AbstractEntityAttribute GetLabelOrFirstSmallTextAttribute(this AbstractEntity entity)
		{
			AbstractEntityAttribute label = entity.GetLabel();
			// When a label is set, only that attribute is a candidate, and it still has to pass
			// the text, non-identifier and length filters, so this can return null even when a
			// label exists.
			IEnumerable<AbstractEntityAttribute> labelAttrs = (label == null ? entity.EntityAttributes : label.ToEnumerable())
				.Where(attr => attr.AttributeType.IsText() && !(attr == entity.GetIdentifier()))
				.Select(attr => new { attr, length = AsIntegerLiteral(attr.Length) })
				.Where(a => a.length != null && a.length < 500) //Short texts are 500; compare attribute's length with "500"
				.Select(a => a.attr);

			//Try to find "Name" attribute; only if not found, then use any other small text attr
			return labelAttrs.FirstOrDefault(attr => attr.Name.EqualsIgnoreCase("Name")) ?? labelAttrs.FirstOrDefault();
		}

		/// <summary>
		/// 1) First try to find the label attr by calling GetLabelOrFirstSmallTextAttribute
		/// 2) If that doesn't find anything, try with the current attr's referenced entity
		/// </summary>
		public static AbstractEntityAttribute GetLabelOrFirstTextAttributeForReferedEntity(this IRecordField field, HashSet<ObjectKey> visitedEntities = null)
		{
			if (field is IDataSourceAttribute == false)
				return null;

			EntityIdentifierType type = field.AttributeType as EntityIdentifierType;
			if (type == null)
				return null;

			return GetLabelOrFirstTextAttributeForReferedEntity((IEntityReferenceType)type, visitedEntities);
		}

		/// <summary>
		/// 1) First try to find the label attr by calling GetLabelOrFirstSmallTextAttribute
		/// 2) If that doesn't find anything, try with the current attr's referenced entity
		/// </summary>
		public static AbstractEntityAttribute GetLabelOrFirstTextAttributeForReferedEntity(this IEntityReferenceType entityRefType, HashSet<ObjectKey> visitedEntities = null)
		{
			visitedEntities = visitedEntities ?? new HashSet<ObjectKey>();

			//Avoid circular references
			if (entityRefType.Parent == null || !entityRefType.Parent.IsUserVisible || !visitedEntities.Add(entityRefType.Parent.Key))
				return null;

			return entityRefType.Parent.GetLabelOrFirstSmallTextAttribute()
				?? GetLabelOrFirstTextAttributeForReferedEntity((IRecordField)entityRefType.Parent.GetIdentifier(), visitedEntities);
		}

		public static Boolean CanReceiveAssignmentFromWithoutWarning(this IEntityReferenceType requiredEntityIdentifier, IEntityReferenceType sourceEntityIdentifier)
		{
			//Owner has been/is deleted, no need for a warning
			if (requiredEntityIdentifier.EntityKey == null || sourceEntityIdentifier.EntityKey == null)
			{
				return true;
			}

			//Same entity - no warning - it is better to use == rather than EntityKey.Id
			if (requiredEntityIdentifier.EntityKey == sourceEntityIdentifier.EntityKey && requiredEntityIdentifier.EntityOwnerKey == sourceEntityIdentifier.EntityOwnerKey)
			{
				return true;
			}

			//Required type is multi-level indentifer to the source entity - no warning
			EntityIdentifierType requiredIdentifierType = requiredEntityIdentifier.IdentifierType as EntityIdentifierType;
			// Follows the chain of identifiers whose type is itself an entity identifier down to
			// the innermost one, so a multi-level identifier can be compared with the source
			// entity.
			while (requiredIdentifierType is EntityIdentifierType representationalIdentifierType && representationalIdentifierType.IdentifierType is EntityIdentifierType)
			{
				requiredIdentifierType = (EntityIdentifierType)representationalIdentifierType.IdentifierType;
			}
			// Both the entity key and the owner key must match. The same entity key under a
			// different owner is a different entity.
			if (requiredIdentifierType != null && requiredIdentifierType.EntityKey == sourceEntityIdentifier.EntityKey && requiredIdentifierType.EntityOwnerKey == sourceEntityIdentifier.EntityOwnerKey)
			{
				return true;
			}

			//Required type is the same identifier as the source entity - no warning
			EntityIdentifierType sourceIdentifierType = sourceEntityIdentifier.IdentifierType as EntityIdentifierType;
			while (sourceIdentifierType is EntityIdentifierType representationalIdentifierType && representationalIdentifierType.IdentifierType is EntityIdentifierType)
			{
				sourceIdentifierType = (EntityIdentifierType)representationalIdentifierType.IdentifierType;
			}
			if (sourceIdentifierType != null && requiredEntityIdentifier.EntityKey == sourceIdentifierType.EntityKey && requiredEntityIdentifier.EntityOwnerKey == sourceIdentifierType.EntityOwnerKey)
			{
				return true;
			}

			//Same identifier - no warning - it is better to use == rather than EntityKey.Id
			if (requiredIdentifierType != null && sourceIdentifierType != null && requiredIdentifierType == sourceIdentifierType)
			{
				return true;
			}

			return false;
		}

		private static Boolean IsVariationOf(String entityPrettyName, String name, String suffixOrPrefix, Boolean perfectMatch = true)
		{
			// With perfectMatch the whole name must equal the pattern. Otherwise the name only has
			// to end with it, so a prefix such as "Selected" is tolerated.
			Func<String, String, Boolean> camp = (s1, s2) =>
				perfectMatch ?
					s1.EqualsIgnoreCase(s2) :
					s1.EndsWithIgnoreCase(s2);
			return camp(name, suffixOrPrefix + entityPrettyName) ||
				camp(name, suffixOrPrefix + "_" + entityPrettyName) ||
				camp(name, entityPrettyName + suffixOrPrefix) ||
				camp(name, entityPrettyName + "_" + suffixOrPrefix);
		}

		private static Boolean IsRecordName(String entityPrettyName, String name, Boolean perfectMatch = false)
		{
			return
				(perfectMatch ? entityPrettyName.EqualsIgnoreCase(name) : name.EndsWithIgnoreCase(entityPrettyName)) ||
				IsVariationOf(entityPrettyName, name, "Record", perfectMatch) ||
				IsVariationOf(entityPrettyName, name, "Rec", perfectMatch);
		}

		private static Boolean IsRecordListName(String entityPrettyName, String entityPrettyNamePlural, String name, Boolean perfectMatch = false)
		{
			return
				(perfectMatch ? entityPrettyNamePlural.EqualsIgnoreCase(name) : name.EndsWithIgnoreCase(entityPrettyNamePlural)) ||
				IsVariationOf(entityPrettyName, name, "RecordList", perfectMatch) ||
				IsVariationOf(entityPrettyName, name, "List", perfectMatch) ||
				IsVariationOf(entityPrettyName, name, "rl", true) ||
				IsVariationOf(entityPrettyName, name, "lst", true) ||
				IsVariationOf(entityPrettyNamePlural, name, "RecordList", true) ||
				IsVariationOf(entityPrettyNamePlural, name, "List", true) ||
				IsVariationOf(entityPrettyNamePlural, name, "rl", true) ||
				IsVariationOf(entityPrettyNamePlural, name, "lst", true) ||
				name.StartsWithSegment(entityPrettyName + "To"); //Is not always a perfect match (separators get removed)
		}

		private static Boolean IsIdentifierName(String entityPrettyName, String name, Boolean perfectMatch = true)
		{
			return
				IsVariationOf(entityPrettyName, name, "Id", perfectMatch) ||
				IsVariationOf(entityPrettyName, name, "Identifier", perfectMatch) ||
				name.StartsWithSegment(entityPrettyName + "To"); //Is not always a perfect match (separators get removed)
		}

		private static AbstractNamedRecord TryGetEntityForStructureForTypeBasedOnName(String name, ESpace eSpace, Boolean isMetaObject)
		{
			var entities = eSpace.GetAllChildrenOfType<AbstractNamedRecord>().Where(s => s.IsMetaObject == isMetaObject && !(s is ReferenceEntity entity && entity.Hidden));
			// FirstIfSingleOrDefault only accepts a unique match, so an ambiguous name yields null
			// and the next, looser attempt is tried.
			Func<Boolean, Boolean, AbstractNamedRecord> func = (perfectMatch, usePrettyNames) =>
				entities
					.Where(r =>
						(usePrettyNames ? r.GetPrettyName() : r.Name) is var prettyName &&
						(usePrettyNames ? r.GetPrettyNamePlural() : Pluralizer.ToPlural(r.Name)) is var prettyNamePlural &&
						(IsRecordName(prettyName, name, perfectMatch) ||
						IsRecordListName(prettyName, prettyNamePlural, name, perfectMatch) ||
						IsIdentifierName(prettyName, name, perfectMatch)))
					.FirstIfSingleOrDefault();
			// Tries strictest to loosest: exact pretty names, suffix pretty names, exact raw
			// names, suffix raw names. The first unambiguous hit wins.
			return func(true, true) ?? func(false, true) ?? func(true, false) ?? func(false, false);
		}

		internal static Boolean UseClientEntitiesPreferably(this IObject context)
		{
			//Structures cannot use Entities, but Variables / In or Out Parameters could
			return context is AbstractEntityAttribute attr && attr.GetParent().IsClientEntity;
		}

		internal static Boolean IsInUse(this IObjectWithTypeProperty obj)
		{
			if (obj is AbstractAttribute attr)
			{
				//Because strucutres are binded with name, no need to check if SData (entity or structure), can't have  meta object and normal object using the same name
				AbstractObject attrParent = ((AbstractObject)attr).GetParent();
				// Only referers that really use the attribute count. Its own parent, the parent's
				// children, primary-key references and mapping targets are excluded.
				if (attr.Referers
					.Where(referer =>
						!(referer is AttributeReference) && //Primary Keys don't count as used,
						referer != attrParent && //not being used being an Attribute of it's own parent,
						!IsChildOf(referer, attrParent) && //nor any children, for example being the NAme element of an Identifier,
						referer.GetParent() != null && !(referer.GetParent() is AttributeMappingTarget)) //Referer's parent can't be something that references attribute, like an aggregate attribute
					.Any())
				{
					return true;
				}
			}

			if (obj is IInputParameter param)
			{
				return param.AsAbstractObject.Referers
					.Where(referer =>
						(!(referer is Variables.SyntheticInputParameter)) && //Applies to the current input parameter not a referer, consider not in use
						!(referer is Argument reference && reference.Value == null) /*Test values should be removed*/ )
					.Any();
			}

			if (obj is AbstractVariable v)
			{
				return v.Referers.Any();
			}

			//Assuming it isn't used until now
			return false;
		}

		internal static AbstractType GetBasicTypeBasedOnTypeKind(this TypeKind typeKind, String newName, ESpace eSpace)
		{
			if (typeKind == TypeKind.Undefined)
			{
				return null;
			}
			AbstractType basicType = eSpace.GetBasicTypeForUnderlyingType(typeKind);
			// The check is case-sensitive, so "CountList" gives a list of integers but "Countlist"
			// does not.
			if (newName.EndsWith("List"))
			{
				return eSpace.GetListType(basicType);
			}
			return basicType;
		}

		internal static AbstractType TryGetBasicTypeIfNameHasStrongModifiers(this String newName, ESpace eSpace)
		{
			TypeKind typeKind = TypeKind.Undefined;
			if (newName.ContainsSegment("Is") || newName.ContainsSegment("Was") || newName.ContainsSegment("Has") ||
				newName.StartsWithSegment("Set") || newName.StartsWithSegment("Reset") ||
				newName.StartsWithSegment("Can") || newName.StartsWithSegment("Should") || newName.StartsWithSegment("Show") ||
				newName.StartsWithSegment("Hide") || newName.StartsWithSegment("Enable") || newName.StartsWithSegment("Disable") ||
				newName.StartsWithSegment("Remember") || newName.StartsWithSegment("Forget") ||
				newName.StartsWithSegment("Allow") || newName.StartsWithSegment("Deny") ||
				newName.StartsWithSegment("Needs") || newName.StartsWithSegment("Requires"))
			{
				typeKind = TypeKind.Boolean;
			}
			// This check runs after the boolean check and overrides it, so "IsCount" becomes an
			// integer.
			if (newName.ContainsSegment("Count") || newName.ContainsSegment("Counter") || newName.ContainsSegment("Total") ||
				newName.ContainsSegment("Index") || newName.EndsWithSegment("Length"))
			{
				typeKind = TypeKind.Integer;
			}
			return typeKind.GetBasicTypeBasedOnTypeKind(newName, eSpace);
		}

		internal static Type TryGetBasicTypeBasedOnName<Type>(this ServiceStudio.Model.Interfaces.IObjectWithTypeProperty obj, string oldName, ref string newName, ESpace eSpace) where Type : AbstractType
		{
			if (ServiceStudio.PluginAPI.Model.UI.ModelExtensions.GetBasicTypeKindForName(newName).AsTypeKind().GetBasicTypeBasedOnTypeKind(newName, eSpace) is Type t)
			{
				return t;
			}

			string singularNewName = Pluralizer.ToSingular(newName);
			// Only tried when the name changes on singularizing, for example "Dates" to "Date".
			// The singular type is then wrapped in a list.
			if (singularNewName != newName)
			{
				TypeKind singularTypeKind = ServiceStudio.PluginAPI.Model.UI.ModelExtensions.GetBasicTypeKindForName(singularNewName).AsTypeKind();
				if ((singularTypeKind) != TypeKind.Undefined)
				{
					AbstractType singularType = eSpace.GetBasicTypeForUnderlyingType(singularTypeKind);
					if (singularType != null && eSpace.GetListType(singularType) is Type)
					{
						return eSpace.GetListType(singularType) as Type;
					}
				}
			}

			return default(Type);
		}

		internal static Type TryToMatchEntitiesAndStructures<Type>(this ServiceStudio.Model.Interfaces.IObjectWithTypeProperty obj, ref string newName, ESpace eSpace) where Type : AbstractType
		{
			// Changes the caller's name through ref: "CreatedBy" becomes "UserId" unless the name
			// has an "Order" segment, so "OrderBy" is left alone.
			if (newName.EndsWith("By") && !newName.ContainsSegment("Order"))
			{
				//Potentially a select 'by user', in this case it's probably a user id, so change the name to say user id
				newName = "UserId";
			}

			AbstractNamedRecord entity = TryGetEntityForStructureForTypeBasedOnName(newName, eSpace, isMetaObject: obj.AsAbstractObject.IsMetaObject);

			// Names starting with "user" are retried against "UserMaster" plus the rest of the
			// name, with case ignored only for the prefix test.
			if (entity == null && newName.ToLower().StartsWith("user"))
			{
				entity = TryGetEntityForStructureForTypeBasedOnName("UserMaster" + newName.LeftCut("user".Length), eSpace, isMetaObject: obj.AsAbstractObject.IsMetaObject);
			}

			if (entity != null)
			{
				var client = entity as AbstractEntity;
				AbstractNamedRecord entityToCreate = entity;
				AbstractEntity identifierOwnerEntity = client;
				// Attribute contexts on client entities prefer the linked client entity, both for
				// the record type and for the identifier owner.
				if (client != null && obj.UseClientEntitiesPreferably())
				{
					entityToCreate = client.LinkedClientEntity ?? entity;
					identifierOwnerEntity = client.LinkedClientEntity ?? client;
				}

				var nameOfEntity = entity.Name;
				var prettyNameOfEntity = entity.GetPrettyName();

				//Don't attempt to match anything if it's the same entity
				if (obj is AbstractAttribute attr)
				{
					Boolean onEntity = entity == attr.GetParent();
					// An attribute named after its own entity is not retyped to that entity.
					if (onEntity && prettyNameOfEntity.EqualsIgnoreCase(newName))
					{
						return default(Type);
					}
				}

				//Ordered matching: first try singular/plural and then record/identifier
				//Don't include factory pattern names
				if (client == null || StringUtils.IsEmpty(client.PrettyName))
				{
					if (IsRecordName(entity.Name, newName))
					{
						return entityToCreate as Type;
					}
				}
				if (IsRecordName(nameOfEntity, newName) || IsRecordName(prettyNameOfEntity, newName))
				{
					return entityToCreate as Type;
				}
				if (IsRecordListName(nameOfEntity, nameOfEntity != null ? Pluralizer.ToPlural(nameOfEntity) : null, newName) || IsRecordListName(prettyNameOfEntity, entity.GetPrettyNamePlural(), newName))
				{
					return eSpace.GetListType(entityToCreate) as Type;
				}
				if (IsIdentifierName(nameOfEntity, newName) || IsIdentifierName(prettyNameOfEntity, newName))
				{
					// When the matched record is not an entity, identifierOwnerEntity is null and
					// this returns null.
					return (identifierOwnerEntity?.IdentifierType) as Type;
				}
			}

			return default(Type);
		}

		/// <summary>
		/// Get a type, but change the object's name if using an entity or $parameters.GetCurrentUserId, warning that the type and name missmatch will happen.
		/// This skips warnings but automatically renames. Hopefully this won't backfire with weird names, although better to fail silently than with an error message.
		/// Ideally we should just unbind the object's name.
		/// 
		/// <para>In JAVA also mind that IN parameters type cannot be changed.
		/// By setting the newName (IN/OUT) or newNameWithoutIncrementor (LOCAL), we can alert the developer to this, or deal with another similar unsupported case.
		/// Must disable by returning null the type, otherwise the IN Parameter type will change anyway.
		/// </para>
		/// </summary>
		/// <typeparam name="Type">Expected object type, can only be Structure, Entity Identifier or current user id</typeparam>
		/// <param name="obj">Object for which we are mathcing type and name</param>
		/// <param name="oldName">Old name of the object</param>
		/// <param name="newName">New name of the object</param>
		/// <returns>The type, or null if impossible to change automatically or compiler warning should be created</returns>
		public static Type GetTypeBasedOnName<Type>(this IObjectWithTypeProperty obj, string oldName, string newName)
			where Type : AbstractType
		{
			// The telemetry is sent whether or not a type was found, so a null newType is logged
			// too.
			Type newType = InnerGetTypeBasedOnName<Type>(obj, oldName, newName);

			Runtime.Instance.LogToTelemetry("ChangeVarTypeBasedOnName", new Dictionary<string, string>()
			{
				{ "name", "ChangeVarTypeBasedOnName" },
				{ "algorithmVersion", "2.0" },
				{ "varoldname", oldName },
				{ "varoldtype", obj?.Type?.DisplayName },
				{ "varnewname", newName },
				{ "varnewtype", newType?.DisplayName }
			});

			return newType;
		}

		private static Type InnerGetTypeBasedOnName<Type>(this IObjectWithTypeProperty obj, string oldName, string newName)
			where Type : AbstractType
		{
			var eSpace = ((IObject)obj).AsAbstractObject.OwnerESpace;
			// No retyping during name-clash resolution or upgrades, because the model is in flux
			// then.
			if (eSpace.InNameClashAllObjects || eSpace.IsUpgrading)
			{
				return default(Type);
			}

			//Ensure not used anywhere, must be strict otherwise JAVA cannot change the type
			//Also previous type must remain text (if JAVA, it would otherwise throw after)
			if (obj.IsInUse() || (obj.Type != null && obj.Type != BasicTypes.GetTextType(eSpace)))
			{
				return default(Type);
			}

			// Trailing digits are stripped, so "Count2" is treated like "Count".
			newName = newName.WithoutTrailingDigits();

			//TypeKind whether starts with Is, Can, Has, Was, or contains Count, Counter, Total
			if (newName.TryGetBasicTypeIfNameHasStrongModifiers(eSpace) is Type t)
			{
				return t;
			}

			//Based on Pluralizer library

			//Entity (and Structure) Matching (singular/plural and entity/identifier), followed by aggregates (singular/plural and entity/identifier) \o/
			//Singular: Assumes that's an entity (or Structure)/entity identifier (or Structure identifier) that isn't a list
			//Pluar: Assumes that's an entity (or Structure) that is a list
			//Identifier: Assumes that the name is the same as the entity identifier
			if (obj.TryToMatchEntitiesAndStructures<Type>(ref newName, eSpace) is Type t0)
			{
				return t0;
			}

			if (obj.TryGetBasicTypeBasedOnName<Type>(oldName, ref newName, eSpace) is Type t1)
			{
				return t1;
			}

			//Con't substitute, return null
			return default(Type);
		}

		public static IEnumerable<RecordAttributeReference> GetConstantDbTypeFields(this AbstractType type)
		{
			return type.GetAllAttributes().Where(f => f.Field.AttributeType != null && f.Field.AttributeType.IsConstantDbType());
		}

		public static IEnumerable<RecordAttributeReference> GetAllAttributes(this AbstractType type)
		{
			return type.GetAllAttributes(false);
		}

		public static IEnumerable<RecordAttributeReference> GetAllAttributes(this AbstractType type, bool onlyTopLevel)
		{
			return type.GetAllAttributes(onlyTopLevel, false);
		}

		public static IEnumerable<RecordAttributeReference> GetAllAttributes(this AbstractType type, bool onlyTopLevel, bool bothTopLevelAndLowerLevel)
		{
			if (type is AbstractRecord recordType)
			{
				foreach (var attr in recordType.GetAttributes())
				{
					AbstractRecord attrRecType = attr.AttributeType as AbstractRecord;
					// Nested record attributes are flattened one level: for "Order.Customer" each
					// Customer field is returned with Order as its parent. With
					// bothTopLevelAndLowerLevel the Order attribute itself is also returned first.
					if (!onlyTopLevel && attrRecType != null)
					{
						if (bothTopLevelAndLowerLevel)
						{
							yield return new RecordAttributeReference(null, attr);
						}

						foreach (var a in attrRecType.GetAttributes())
						{
							yield return new RecordAttributeReference(attr, a);
						}
					}
					else
					{
						// Top-level or non-record attributes are returned with a null parent.
						yield return new RecordAttributeReference(null, attr);
					}
				}
			}
		}

		public static Boolean IsConstantDbType(this AbstractType type)
		{
			return type.UnderlyingType.IsConstantDbType();
		}

		public static String GetDefaultValueExpressionText(this AbstractType type)
		{
			if (type == null)
			{
				return null;
			}
			// The texts are expressions in the model's own expression language, not C# literals.
			return type.UnderlyingType switch
			{
				TypeKind.Text or
				TypeKind.Json or
				TypeKind.Xml => "\"\"",
				TypeKind.Integer or
				TypeKind.LongInteger or
				TypeKind.Decimal or
				TypeKind.Currency => "0",
				TypeKind.Boolean => "false",
				TypeKind.DateTime or
				TypeKind.Date => "NullDate()",
				TypeKind.Time => "DateTimeToTime(NullDate())",
				TypeKind.EntityIdentifier or
				TypeKind.StructureIdentifier => "NullIdentifier()",
				TypeKind.TextIdentifier => "NullTextIdentifier()",
				TypeKind.Binary => "NullBinary()",
				_ => throw new System.InvalidOperationException($"Case {type.UnderlyingType} missing in switch"),
			};
		}

		public static String GetLongName(this System.Globalization.CultureInfo culture)
		{
			return culture.Name + " - " + culture.EnglishName;
		}

		/// <summary>
		/// Gets properties of a data set JoinConditions and its LeftSource and RightSource to return the String that represents
		/// the result of join between the two sources.
		/// </summary>
		/// <param name="source1">Parameter that represents the left side of the source</param>
		/// <param name="source2">Parameter that represents the right side of the source</param>
		/// <returns>JoinType depending on the result of the join, based on what source is left and source is right</returns>
		public static BridaNia.Model.Implementation.Enumerations.JoinType GetJoinType(this Nodes.AbstractDataSet dataSet, ServiceStudio.Model.Interfaces.IDataSource source1, ServiceStudio.Model.Interfaces.IDataSource source2)
		{
			foreach (var jc in dataSet.Table.GetAllChildrenOfType<JoinCondition>().Where(jc => jc.LeftSource != null && jc.RightSource != null))
			{
				var leftAddSource = jc.LeftSource.SourceOperation as DataSetOperations.AddSource;
				var rightAddSource = jc.RightSource.SourceOperation as DataSetOperations.AddSource;
				if (leftAddSource != null && rightAddSource != null)
				{
					if (leftAddSource.Source == source1 && rightAddSource.Source == source2)
					{
						return jc.JoinType;
					}
					else if (leftAddSource.Source == source2 && rightAddSource.Source == source1)
					{
						//return inverted join type
						if (jc.JoinType == BridaNia.Model.Implementation.Enumerations.JoinType.Left)
						{
							return BridaNia.Model.Implementation.Enumerations.JoinType.Right;
						}
						else if (jc.JoinType == BridaNia.Model.Implementation.Enumerations.JoinType.Right)
						{
							return BridaNia.Model.Implementation.Enumerations.JoinType.Left;
						}
						else
						{
							return jc.JoinType;
						}
					}
				}
			}

			// Sources with no join condition between them count as a natural join.
			return BridaNia.Model.Implementation.Enumerations.JoinType.NaturalJoin;
		}

		internal static void RefreshTestAttributeValues(this IInputParameterWithTestValue param)
		{
			// MustBe enforces that the parent is a testable object, even though the result is not
			// used here.
			param.AsAbstractObject.GetParent().MustBe<ITestableObject>();

			if (param.Type == null || !param.Type.IsConstantDbType())
			{
				// Only constant database types keep a single test value. For other types it is
				// cleared, since their values are held per attribute.
				param.TestValuePropertyDescriptor.SetValue(param, null);
			}
		}

		public static IEnumerable<IObjectWithTestValue> GetTestValueOwners(this ITestableObject testableObject)
		{
			return testableObject.InputParameters
				.SelectMany<IInputParameterWithTestValue, IObjectWithTestValue>(parameter =>
				{
					if (parameter.Type == null || !parameter.Type.IsConstantDbType())
					{
						// Non-constant types expose their attribute test values in sorted order
						// instead of the parameter itself.
						return from av in parameter.TestAttributeValues
							   orderby av
							   select av;
					}
					else
					{
						return parameter.ToEnumerable();
					}
				});
		}
	}
}
