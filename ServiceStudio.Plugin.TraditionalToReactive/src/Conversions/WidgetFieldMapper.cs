/*
 * Copies argument values from a traditional web block instance onto its reactive counterpart,
 * driven by a WidgetFieldMappings table, and rewrites entity references in the value text along
 * the way. Apply covers same-name, renamed, OptionalConfigs-record and paired parameters. The two
 * placeholder methods move placeholder content and push values down to a block instance nested in
 * a placeholder. Writes go through SetArg or SetRecordFieldArg, which ignore parameters the target
 * block does not declare and update an existing argument before creating a new one. Values travel
 * as expression text produced by TranslateValue.
 */
using System;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Plugin.TraditionalToReactive.MigrationConstants;
using ReferenceWebBlock = ServiceStudio.Model.NewRuntime.ReferenceWebBlock;

namespace ServiceStudio.Conversions
{
	internal static class WidgetFieldMapper
	{
		internal static void Apply(ServiceStudio.Model.WebWidgets.WebBlockInstance originalInstance, WebBlockInstance reactiveInstance, WidgetFieldMappings mappings)
		{
			// Only a reactive instance whose source is a ReferenceWebBlock is handled, since its
			// input parameters decide which arguments may be written; otherwise the method returns
			// without changes.
			if (reactiveInstance.SourceWebBlock is not ReferenceWebBlock target) return;

			var ouiESpace = reactiveInstance.OwnerESpace;

			// A name with no argument on the original instance is skipped, so the reactive
			// argument keeps whatever it already had.
			foreach (var name in mappings.Passthroughs ?? Array.Empty<string>())
			{
				var expr = ReadArgExpr(originalInstance, name);
				if (expr != null) SetArg(reactiveInstance, target, name, TranslateValue(expr, mappings, ouiESpace));
			}

			// Renames run after passthroughs, and SetArg overwrites an existing argument, so a
			// rename whose toName matches a passthrough name wins.
			foreach (var (fromName, toName) in mappings.Renames ?? Array.Empty<(string, string)>())
			{
				var expr = ReadArgExpr(originalInstance, fromName);
				if (expr != null) SetArg(reactiveInstance, target, toName, TranslateValue(expr, mappings, ouiESpace));
			}

			if (mappings.OptionalConfigs?.Count > 0)
			{
				// The OptionalConfigs step runs only when the target block declares a parameter
				// with exactly that name, compared ordinally.
				var optionalConfigsParam = target.InputParameters
					.FirstOrDefault(p => string.Equals(p.Name, "OptionalConfigs", StringComparison.Ordinal));
				if (optionalConfigsParam != null)
				{
					var arg = reactiveInstance.Arguments
						.FirstOrDefault(a => string.Equals(a.Parameter?.Name, "OptionalConfigs", StringComparison.Ordinal));

					if (arg == null)
					{
						arg = new Argument(reactiveInstance);
						arg.Parameter = optionalConfigsParam;
						reactiveInstance.Arguments.Add(arg);
					}

					// The record literal is built on the argument's Value property without
					// checking the current value first. An original argument whose fieldName
					// matches no attribute in record.Fields is dropped.
					var record = new RecordLiteralExpression(arg, Argument.ValuePropertyDescriptor);

					foreach (var (fromName, fieldName) in mappings.OptionalConfigs)
					{
						var expr = ReadArgExpr(originalInstance, fromName);
						if (expr == null) continue;

						var field = record.Fields.FirstOrDefault(f => string.Equals(f.AttributeName, fieldName, StringComparison.Ordinal));
						field?.SetValue(TranslateValue(expr, mappings, ouiESpace));
					}
				}
			}

			if (mappings.PairMapping != null)
			{
				var pm = mappings.PairMapping;
				// Example: Param1 holds "Entities.Color.Red" and Param2 holds
				// "Entities.Size.Large", giving key "Red|Large". With Param2 absent the key is
				// "Red|". A hit is written as "Entities.{TargetParam}.{recordName}", so the target
				// parameter name also serves as the entity name.
				var e1 = ReadArgExpr(originalInstance, pm.Param1);
				var e2 = ReadArgExpr(originalInstance, pm.Param2);
				if (e1 != null)
				{
					var record1 = ExtractRecord(e1.GetText());
					var record2 = ExtractRecord(e2?.GetText() ?? string.Empty);
					var key = record1 + "|" + record2;
					if (pm.PairToRecord.TryGetValue(key, out var recordName))
					{
						var entityName = pm.TargetParam;
						SetArg(reactiveInstance, target, pm.TargetParam, $"Entities.{entityName}.{recordName}");
					}
				}
			}
		}

		internal static void ApplyPlaceholderRenames(WebBlockInstance reactiveInstance, WidgetFieldMappings mappings)
		{
			if (mappings.PlaceholderRenames == null || mappings.PlaceholderRenames.Count == 0) return;

			foreach (var (traditionalName, ouiName) in mappings.PlaceholderRenames)
			{
				// The source is a placeholder argument that has no placeholder parameter and whose
				// previous parameter name equals traditionalName.
				var source = reactiveInstance.GetPlaceholderArguments()
					.FirstOrDefault(a => a.GetPlaceholderParameter() == null &&
						string.Equals(a.GetPreviousParameterValue()?.PreviousName, traditionalName, StringComparison.Ordinal));
				if (source == null) continue;

				// The target is the argument bound to the placeholder parameter named ouiName. If
				// either side is missing, that pair is skipped.
				var target = reactiveInstance.GetPlaceholderArguments()
					.FirstOrDefault(a => a.GetPlaceholderParameter() != null &&
						string.Equals(a.GetPlaceholderParameter().AsAbstractObject.Name, ouiName, StringComparison.Ordinal));
				if (target == null) continue;

				MovePlaceholderContent(source, target);
			}
		}

		private static void MovePlaceholderContent(IPlaceholderArgumentWidget source, IPlaceholderArgumentWidget target)
		{
			// Both casts throw InvalidCastException if an argument is not an NRWebWidgets
			// PlaceholderArgument.
			var srcChild = (ServiceStudio.Model.NRWebWidgets.PlaceholderArgument)source;
			var tgtChild = (ServiceStudio.Model.NRWebWidgets.PlaceholderArgument)target;

			// ToArray takes a snapshot because moving a child removes it from the collection being
			// iterated.
			foreach (var child in source.ChildWidgets.ToArray())
				ServiceStudio.Clone.ObjectCloner.MoveObject(child.AsAbstractWidget, tgtChild, null, true);

			// Once emptied, the source argument is deleted, unless it is already a zombie.
			if (!srcChild.IsZombie) srcChild.Delete();
		}

		internal static void ApplyPlaceholderChildWidgets(WebBlockInstance reactiveInstance, WidgetFieldMappings mappings)
		{
			if (mappings.PlaceholderChildWidgets == null || mappings.PlaceholderChildWidgets.Count == 0) return;

			var ouiESpace = reactiveInstance.OwnerESpace;
			foreach (var mapping in mappings.PlaceholderChildWidgets)
			{
				// An empty SourceRecordParam means fields are read straight from the reactive
				// instance's own arguments. Otherwise they are read from inside that record
				// argument.
				var isDirectSource = string.IsNullOrEmpty(mapping.SourceRecordParam);
				var sourceRecord = isDirectSource ? null : ReadRecordArg(reactiveInstance, mapping.SourceRecordParam);

				AbstractExpression ReadSourceField(string fieldName) =>
					isDirectSource
						? ReadArgValue(reactiveInstance, fieldName)
						: ReadRecordFieldExpr(sourceRecord, fieldName);

				// If the named record argument is missing, the whole mapping is skipped, including
				// ParentFields.
				if (!isDirectSource && sourceRecord == null) continue;

				// ParentFields are written back onto the reactive instance itself, not onto the
				// nested child.
				if (reactiveInstance.SourceWebBlock is ReferenceWebBlock parentBlock)
				{
					foreach (var (fromField, toParam) in mapping.ParentFields ?? Array.Empty<(string, string)>())
					{
						var expr = ReadSourceField(fromField);
						if (expr != null) SetArg(reactiveInstance, parentBlock, toParam, TranslateValue(expr, mappings, ouiESpace));
					}
				}

				var targetPlaceholder = reactiveInstance.GetPlaceholderArguments()
					.FirstOrDefault(a => string.Equals(a.GetPlaceholderParameter()?.AsAbstractObject.Name, mapping.TargetPlaceholderName, StringComparison.Ordinal)) as ServiceStudio.Model.NRWebWidgets.PlaceholderArgument;
				if (targetPlaceholder == null) continue;

				var targetBlock = FindReferenceWebBlock(ouiESpace, mapping.TargetBlockKey);
				if (targetBlock == null) continue;

				// The child instance must already exist in the placeholder; none is created here.
				var childWidget = GetChildWidgetInstance(targetPlaceholder, targetBlock);
				if (childWidget == null) continue;

				foreach (var field in mapping.Fields)
				{
					var expr = ReadSourceField(field.From);
					if (expr == null) continue;

					var value = TranslateValue(expr, mappings, ouiESpace);
					// A null ToRecordField writes the whole parameter. Otherwise only that field
					// inside the parameter's record literal is set.
					if (field.ToRecordField == null)
						SetArg(childWidget, targetBlock, field.ToParam, value);
					else
						SetRecordFieldArg(childWidget, targetBlock, field.ToParam, field.ToRecordField, value);
				}
			}
		}

		/// <summary>
		/// Matches on ParameterName, whereas ReadArgExpr and SetArg match on Parameter?.Name.
		/// </summary>
		private static RecordLiteralExpression? ReadRecordArg(WebBlockInstance instance, string paramName) =>
			instance.Arguments
				.FirstOrDefault(a => string.Equals(a.ParameterName, paramName, StringComparison.Ordinal))?.Value
			as RecordLiteralExpression;

		private static AbstractExpression? ReadArgValue(WebBlockInstance instance, string paramName) =>
			instance.Arguments
				.FirstOrDefault(a => string.Equals(a.ParameterName, paramName, StringComparison.Ordinal))?.Value;

		/// <summary>
		/// Reads the record's first field, whatever its name, treats that field's value as a nested
		/// record literal, then returns the attribute with that name from it. Callers reach this
		/// only after checking that the record is not null.
		/// </summary>
		private static AbstractExpression? ReadRecordFieldExpr(RecordLiteralExpression? record, string attributeName) =>
			((RecordLiteralExpression)record.Fields.FirstOrDefault().Value).Fields
				.FirstOrDefault(f => string.Equals(f.AttributeName, attributeName, StringComparison.Ordinal))?.Value;

		/// <summary>
		/// Flattens references, then their web flows, then their blocks, and returns the first
		/// block whose OriginalKey equals blockKey.
		/// </summary>
		private static ReferenceWebBlock? FindReferenceWebBlock(ESpace? eSpace, BridaNia.ObjectKeys.ObjectKey blockKey)
		{
			if (eSpace == null) return null;
			return eSpace.References
				.SelectMany(r => r.ReferenceNRWebFlows)
				.SelectMany(f => f.ReferenceWebBlocks)
				.FirstOrDefault(b => b.OriginalKey == blockKey);
		}

		private static WebBlockInstance? GetChildWidgetInstance(ServiceStudio.Model.NRWebWidgets.PlaceholderArgument parent, ReferenceWebBlock targetBlock) =>
			parent.ChildWidgets
				.OfType<WebBlockInstance>()
				.FirstOrDefault(w => w.SourceWebBlock == targetBlock);

		private static void SetRecordFieldArg(WebBlockInstance widget, ReferenceWebBlock target, string paramName, string recordFieldName, string value)
		{
			var input = target.InputParameters.FirstOrDefault(p => string.Equals(p.Name, paramName, StringComparison.Ordinal));
			if (input == null) return;

			var arg = widget.Arguments.FirstOrDefault(a => string.Equals(a.Parameter?.Name, paramName, StringComparison.Ordinal));
			if (arg == null)
			{
				arg = new Argument(widget);
				arg.Parameter = input;
				widget.Arguments.Add(arg);
			}

			// A record literal already held by the argument is reused, so its other fields keep
			// their values.
			var record = (arg.Value as RecordLiteralExpression) ?? new RecordLiteralExpression(arg, Argument.ValuePropertyDescriptor);
			var field = record.Fields.FirstOrDefault(f => string.Equals(f.AttributeName, recordFieldName, StringComparison.Ordinal));
			field?.SetValue(value);
		}

		private static string? TranslateValue(AbstractExpression expr, WidgetFieldMappings mappings, ESpace? eSpace)
		{
			if (expr == null) return null;

			var text = expr.GetText();
			// Null or empty text is returned unchanged.
			if (string.IsNullOrEmpty(text)) return text;

			if (mappings.RecordTranslations != null)
			{
				// Record translations run before entity renames, so their keys use the old entity
				// names. Example: entity "Status" with ("Open","Active") turns
				// "Entities.Status.Open" into "Entities.Status.Active". A digits-and-hyphens
				// target such as "2" replaces the whole reference with "2". A rename
				// ("Status","Task") then gives "Entities.Task.Active".
				foreach (var (entity, translations) in mappings.RecordTranslations)
				{
					var effectiveEntity = entity;
					foreach (var (from, to) in translations)
					{
						// An empty `to` also counts as constant, because All is true on an empty
						// string, so the reference is replaced with nothing.
						var isConstantValue = to.All(c => char.IsDigit(c) || c == '-');
						// Plain substring replacement with no boundary check, so
						// "Entities.Status.Open" also matches the start of
						// "Entities.Status.OpenLate".
						text = text.Replace($"Entities.{effectiveEntity}.{from}", isConstantValue ? to : $"Entities.{effectiveEntity}.{to}");
					}
				}
			}

			if (mappings.EntityRenames != null)
			{
				foreach (var (oldEntity, newEntity) in mappings.EntityRenames)
					text = text.Replace($"Entities.{oldEntity}.", $"Entities.{newEntity}.");
			}

			return text;
		}

		private static string? ResolveEntityName(ESpace? eSpace, BridaNia.ObjectKeys.ObjectKey entityKey)
		{
			if (entityKey == BridaNia.ObjectKeys.ObjectKey.Dummy) return null;
			if (eSpace == null) return null;

			return eSpace.References
				.SelectMany(r => r.ReferenceEntities)
				.FirstOrDefault(e => e.OriginalKey == entityKey)?.Name;
		}

		/// <summary>
		/// Reads from the traditional widget and returns null when no argument is bound to that
		/// parameter name.
		/// </summary>
		private static AbstractExpression? ReadArgExpr(ServiceStudio.Model.WebWidgets.WebBlockInstance widget, string paramName)
		{
			return widget.Arguments
				.FirstOrDefault(a => string.Equals(a.Parameter?.Name, paramName, StringComparison.Ordinal))?.Value;
		}

		private static void SetArg(WebBlockInstance widget, ServiceStudio.Model.NewRuntime.ReferenceWebBlock target, string paramName, string? value)
		{
			// A parameter the target block does not declare is ignored silently.
			var input = target.InputParameters.FirstOrDefault(p => string.Equals(p.Name, paramName, StringComparison.Ordinal));
			if (input == null) return;

			var existing = widget.Arguments.FirstOrDefault(a => string.Equals(a.Parameter?.Name, paramName, StringComparison.Ordinal));
			// Updating the existing argument in place keeps one argument per parameter.
			if (existing != null)
			{
				existing.SetValue(value);
				return;
			}

			var arg = new Argument(widget);
			arg.Parameter = input;
			arg.SetValue(value);
			widget.Arguments.Add(arg);
		}

		// Extract the segment after the last dot of an entity reference.
		private static string ExtractRecord(string entityExpression)
		{
			// Example: "Entities.Color.Red" gives "Red", and text with no dot is returned whole.
			if (string.IsNullOrEmpty(entityExpression)) return string.Empty;
			var lastDot = entityExpression.LastIndexOf('.');
			return lastDot < 0 ? entityExpression : entityExpression.Substring(lastDot + 1);
		}
	}
}
