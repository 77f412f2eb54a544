/*
 * Each class answers IApplier.AppliesTo by testing flags on the target's owning espace. A target
 * with no owning espace passes every check, and AnyRuntimeApplier accepts every target.
 */
namespace ServiceStudio.Commands
{
	public class NewRuntimeApplier : IApplier
	{
		/// <summary>
		/// Only this AppliesTo is virtual, so a subclass can override the new-runtime test.
		/// </summary>
		public virtual bool AppliesTo(ICommandTarget target)
		{
			return target.OwnerESpace == null || target.OwnerESpace.IsNewRuntime;
		}
	}

	public class WebResponsiveRuntimeApplier : IApplier
	{
		public bool AppliesTo(ICommandTarget target)
		{
			return target.OwnerESpace == null || target.OwnerESpace.IsWebEspace;
		}
	}

	public class ServiceRuntimeApplier : IApplier
	{
		public bool AppliesTo(ICommandTarget target)
		{
			return target.OwnerESpace == null || target.OwnerESpace.IsServiceEspace;
		}
	}

	public class AnyRuntimeApplier : IApplier
	{
		public bool AppliesTo(ICommandTarget target)
		{
			return true;
		}
	}

	public class WebResponsiveOrServiceRuntimeApplier : IApplier
	{
		public bool AppliesTo(ICommandTarget target)
		{
			// Accepts when either flag is set, combining the web and service appliers' tests.
			return target.OwnerESpace == null || target.OwnerESpace.IsWebEspace || target.OwnerESpace.IsServiceEspace;
		}
	}
}
