#region Using Directives

using System;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.ExpressionParser;
using BridaNia.ObjectKeys;

#endregion

namespace ServiceStudio.Expressions {

	/// <summary>
	/// Base class for the sealed expression kinds. This allows singleton behavior for each concrete kind definition. 
	/// </summary>
	public abstract class AbstractExpressionKind<ConcreteKindType> : AbstractExpressionKind where ConcreteKindType : AbstractExpressionKind<ConcreteKindType>, new() {

		/// <summary>
		/// Singleton for the concrete expression kind.
		/// </summary>
		public static readonly ConcreteKindType Instance;

		/// <summary>
		/// The static constructor runs once for each concrete type, before the first use of
		/// Instance, so new() is called a single time.
		/// </summary>
		static AbstractExpressionKind() {
			Instance = new ConcreteKindType();
		}

		protected AbstractExpressionKind() {
		}
	}

	/// <summary>
	/// Base of the sealed expression kinds that are of Object kind.
	/// </summary>
	public abstract class AbstractObjectExpressionKind<ConcreteKindType> : AbstractObjectExpressionKind
		where ConcreteKindType : AbstractObjectExpressionKind<ConcreteKindType>, new() {

		/// <summary>
		/// Singleton for the concrete object expression kind.
		/// </summary>
		public static readonly ConcreteKindType Instance;

		static AbstractObjectExpressionKind() {
			Instance = new ConcreteKindType();
		}

		protected AbstractObjectExpressionKind() {
		}
	}

}
