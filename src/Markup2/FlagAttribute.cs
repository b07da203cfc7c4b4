using System;

namespace Markup2 {
	/// <summary>
	/// Marks a method or type with a switch, written <c>[Flag(true)]</c>.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	internal sealed class FlagAttribute : Attribute {
		private readonly bool value;

		public FlagAttribute(bool value) {
			this.value = value;
		}

		public bool Value => value;
	}
}
