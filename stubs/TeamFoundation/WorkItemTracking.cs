// Stand-in for the Team Foundation Server work item tracking client: work items come from the
// collection file.
using System;
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
	public class WorkItemStore
	{
		private readonly TfsTeamProjectCollection collection;

		internal WorkItemStore(TfsTeamProjectCollection collection) { this.collection = collection; }

		public WorkItem GetWorkItem(int id)
		{
			var element = collection.Root.Elements("WorkItem").FirstOrDefault(e => (int)e.Attribute("Id") == id);
			if (element == null)
				throw new InvalidOperationException(string.Format("Work item {0} does not exist.", id));
			return new WorkItem { Id = id, Title = (string)element.Attribute("Title") };
		}
	}

	public class WorkItem
	{
		public int Id { get; internal set; }
		public string Title { get; internal set; }
	}
}
