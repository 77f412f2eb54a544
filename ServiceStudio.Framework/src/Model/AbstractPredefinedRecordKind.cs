using System;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
	/// <summary>
	/// This is a static record. This is called predefined record because all these records are predefined and cannot be dynamically
	/// Added.
	/// All predefined records are instances of this kind
	/// </summary>
	public abstract class AbstractPredefinedRecordKind: AbstractObjectKind
	{
        protected AbstractPredefinedRecordKind()
        {
        }

		/// <summary>
		/// Every predefined record except ExpectedRecord is assumed to have an AbstractEntity
		/// parent; any other parent makes the cast throw.
		/// </summary>
		protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
		{
			base.SetAdditionalData(self, additionalDataSetter, forReference);

			if (!(self is ExpectedRecord))
			{
				additionalDataSetter(new OwnerEntityAdditionalData((AbstractEntity)self.GetParent()));
			}
		}

		public sealed override Icon Icon => cachedIcon;

		private static Icon cachedIcon = "ServiceStudio.Framework/Images/Record.ico".ToIcon();
	}
}
