/*
 * Holds a merge property pair with no underlying object property: one string per merge source,
 * given at construction, serves as both value and display text. Whether two sources are equal
 * comes from the stored difference type, not from the strings, and each source yields one LCS atom
 * of its whole string.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Merge
{
	public class MergeExtraPropertyPair : PropertyPair
	{
		private readonly string localValue;
		private readonly string foreignValue;
		private readonly string baseValue;
		private readonly bool canBeComparedWithLCS;

		/// <summary>
		/// Two-way form: the base value is null, so reading Base returns null.
		/// </summary>
		public MergeExtraPropertyPair(Match match, string propertyName, string localValue, string foreignValue, DifferenceType diffType, bool canBeComparedWithLCS) :
			this(match, propertyName, localValue, foreignValue, null, diffType, canBeComparedWithLCS)
		{
		}

		public MergeExtraPropertyPair(Match match, string propertyName, string localValue, string foreignValue, string baseValue, DifferenceType diffType, bool canBeComparedWithLCS) :
			base(match, propertyName)
		{
			this.localValue = localValue;
			this.foreignValue = foreignValue;
			this.baseValue = baseValue;

			this.canBeComparedWithLCS = canBeComparedWithLCS;

			SetupDiffType(diffType);
		}

		public override PropertyDescriptor Property { get { return null; } }

		public override bool IsActualObjectProperty { get { return false; } }
		public override bool CanBeComparedWithLCS { get { return canBeComparedWithLCS; } }

		/// <summary>
		/// Matched by name only, since Property is always null here.
		/// </summary>
		public override bool CorrespondsTo(PropertyDescriptor propDesc)
		{
			return PropertyName == propDesc.Name;
		}

		internal override object GetValue(MergeSource source)
		{
			return GetDisplayValue(source);
		}

		internal override string GetDisplayValue(MergeSource source)
		{
			switch (source)
			{
				case MergeSource.Local:
					return localValue;
				case MergeSource.Foreign:
					return foreignValue;
				case MergeSource.Base:
					return baseValue;
			}

			throw new InvalidOperationException("There's a case missing in this switch");
		}

		internal override bool IsEqualFor(MergeSource source1, MergeSource source2)
		{
			// Swaps so that source1 is not greater than source2, making the result independent of
			// argument order.
			if (source1 > source2)
			{
				var temp = source1;
				source1 = source2;
				source2 = temp;
			}

			// Against Base only one side's differences matter: Local is equal to Base when
			// Difference has no local differences, and any other source is equal when it has no
			// foreign differences.
			if (source2 == MergeSource.Base)
			{
				return source1 == MergeSource.Local ? !DifferenceTypeHelper.HasLocalDifferences(Difference) : !DifferenceTypeHelper.HasForeignDifferences(Difference);
			}

			// Any other pair of sources is equal only when there is no difference at all.
			return Difference == DifferenceType.None;
		}

		internal override IEnumerable<LCSAtom> GetLCSSequence(MergeSource source, LCSStringMinimumDetailLevel detailLevel)
		{
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this.CanBeComparedWithLCS);

			yield return new LCSAtom(GetDisplayValue(source), (string)GetValue(source));
		}
	}

}
