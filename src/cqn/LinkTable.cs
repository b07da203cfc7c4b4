using System.Collections;

namespace cqn
{
	/// <summary>
	/// The link annotations of a PDF document and the named destinations they point at. The
	/// pages add their links while they are written; the document writes the annotation objects
	/// at the end.
	/// </summary>
	internal class LinkTable
	{
		private ArrayList links = new ArrayList();

		private Hashtable destinations = new Hashtable();

		/// <summary>The link annotations added so far.</summary>
		internal ArrayList Links
		{
			get { return this.links; }
		}

		/// <summary>The destinations by link name.</summary>
		internal Hashtable Destinations
		{
			get { return this.destinations; }
		}

		/// <summary>Adds a link annotation.</summary>
		internal void AddLink(cgy.LinkElement link)
		{
			this.links.Add(link);
		}

		/// <summary>Registers the destination a link name stands for; a later one replaces it.</summary>
		internal void SetDestination(string name, object destination)
		{
			this.destinations[name] = destination;
		}

		/// <summary>Writes the objects of every link added, in the order they were added.</summary>
		internal void WriteLinks(aqw.ContentWriter writer)
		{
			foreach (cgy.LinkElement link in this.links)
				link.WriteObject(writer);
		}
	}
}
