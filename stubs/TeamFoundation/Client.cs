// Stand-in for the Team Foundation Server client library and server. A collection is one local
// XML file (see Collection.xml); what the program saves is written back to it at once.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Build.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.Client
{
	public class TfsTeamProjectCollection : IDisposable
	{
		private readonly string path;
		private readonly object[] services;
		internal readonly XElement Root;

		/// <summary>
		/// Opens the collection file that a file:// URL names.
		/// </summary>
		public TfsTeamProjectCollection(Uri uri)
		{
			if (!uri.IsFile || !File.Exists(uri.LocalPath))
				throw new InvalidOperationException(string.Format("The collection {0} can't be reached.", uri));
			path = uri.LocalPath;
			Root = XDocument.Load(path).Root;
			services = new object[] { new BuildServer(this), new VersionControlServer(this), new WorkItemStore(this) };
		}

		public object GetService(Type serviceType)
		{
			return services.FirstOrDefault(serviceType.IsInstanceOfType);
		}

		public T GetService<T>()
		{
			return (T)GetService(typeof(T));
		}

		internal void Save()
		{
			Root.Document.Save(path);
		}

		public void Dispose() { }
	}

	/// <summary>
	/// An item of the collection kept in an element of its file.
	/// </summary>
	internal abstract class XmlItem
	{
		internal readonly TfsTeamProjectCollection Collection;
		internal readonly XElement Element;

		protected XmlItem(TfsTeamProjectCollection collection, XElement element)
		{
			Collection = collection;
			Element = element;
		}

		protected string Get(string name) { return (string)Element.Attribute(name); }

		protected T Get<T>(string name) { return (T)Enum.Parse(typeof(T), Get(name)); }

		protected void Set(string name, object value) { Element.SetAttributeValue(name, value); }

		/// <summary>
		/// Adds a new item under its parent, then writes the collection file.
		/// </summary>
		protected void SaveUnder(XElement parent)
		{
			if (Element.Parent == null)
				parent.Add(Element);
			Collection.Save();
		}
	}
}
