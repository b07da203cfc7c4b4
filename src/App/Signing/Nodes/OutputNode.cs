using System.Collections;
using App.Signing.Output;

namespace App.Signing.Nodes
{
	/// <summary>
	/// Name is the key for path lookups. Children are rendered in the order they were added.
	/// </summary>
	internal abstract class OutputNode
	{
		internal void AddChild(OutputNode node)
		{
			Children.Add(node);
		}

		internal abstract void Write(OutputContext context);

		internal abstract void Render(ref string output);

		internal string Name;

		internal ArrayList Children;

		/// <summary>
		/// The node's name (aflt) and child list (aflu) under the names the package signer uses.
		/// </summary>
		internal string aflt
		{
			get { return Name; }
		}

		internal ArrayList aflu
		{
			get { return Children; }
		}

		protected OutputNode()
		{
			Name = "";
			Children = new ArrayList();
		}
	}
}
