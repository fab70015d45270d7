// Stand-in for the Team Foundation Server version control client: changesets come from the
// collection file.
using System;
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
	public class VersionControlServer
	{
		private readonly TfsTeamProjectCollection collection;

		internal VersionControlServer(TfsTeamProjectCollection collection) { this.collection = collection; }

		/// <summary>
		/// Both flags are ignored here; the client library loads the changeset's changes when
		/// includeChanges is true.
		/// </summary>
		public Changeset GetChangeset(int changesetId, bool includeChanges, bool includeDownloadInfo)
		{
			var element = collection.Root.Elements("Changeset").FirstOrDefault(e => (int)e.Attribute("Id") == changesetId);
			if (element == null)
				throw new InvalidOperationException(string.Format("Changeset {0} does not exist.", changesetId));
			return new Changeset { ChangesetId = changesetId, Owner = (string)element.Attribute("Owner"), Comment = (string)element.Attribute("Comment") };
		}
	}

	public class Changeset
	{
		public int ChangesetId { get; internal set; }
		public string Owner { get; internal set; }
		public string Comment { get; internal set; }
	}
}
