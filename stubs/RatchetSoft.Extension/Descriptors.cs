// Stand-in for the host SDK's window descriptors: the registered windows ("RegWin"), their
// fields ("snippets") and the claims each field carries, read from a RegWin XML file:
// <RegWins><RegWin Key=".." Title=".."><Snippet Key=".." ID=".." Value=".."><Claim Key=".." Group=".." /></Snippet></RegWin></RegWins>
using System;
using System.Collections;
using System.Xml;

namespace RatchetSoft.Extension
{
	public class ClaimDescriptor
	{
		private XmlElement _element;

		public ClaimDescriptor(XmlElement element)
		{
			_element = element;
		}

		public string Key
		{
			get { return _element.GetAttribute("Key"); }
		}

		public string GetValue(string name, string defaultValue)
		{
			return _element.HasAttribute(name) ? _element.GetAttribute(name) : defaultValue;
		}
	}

	public class ClaimDescriptorCollection : CollectionBase
	{
		public void Add(ClaimDescriptor claim)
		{
			List.Add(claim);
		}

		public ClaimDescriptor GetByKey(string key)
		{
			foreach (ClaimDescriptor claim in List)
				if (claim.Key == key)
					return claim;
			return null;
		}
	}

	public class SnippetDescriptor
	{
		private string _key;
		private string _id;
		private string _value;
		private ClaimDescriptorCollection _claims = new ClaimDescriptorCollection();

		public SnippetDescriptor(XmlElement element)
		{
			_key = element.GetAttribute("Key");
			_id = element.GetAttribute("ID");
			_value = element.GetAttribute("Value");
			foreach (XmlElement claim in element.GetElementsByTagName("Claim"))
				_claims.Add(new ClaimDescriptor(claim));
		}

		public string Key
		{
			get { return _key; }
		}

		public string ID
		{
			get { return _id; }
		}

		/// <summary>
		/// The text of the window field; Paste replaces it.
		/// </summary>
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public ClaimDescriptorCollection Claims
		{
			get { return _claims; }
		}
	}

	public class SnippetDescriptorCollection : CollectionBase
	{
		public void Add(SnippetDescriptor snippet)
		{
			List.Add(snippet);
		}

		public SnippetDescriptor this[int index]
		{
			get { return (SnippetDescriptor)List[index]; }
		}
	}

	public class RegWinDescriptor
	{
		private string _key;
		private string _title;
		private SnippetDescriptorCollection _snippets = new SnippetDescriptorCollection();

		public RegWinDescriptor(XmlElement element)
		{
			_key = element.GetAttribute("Key");
			_title = element.GetAttribute("Title");
			foreach (XmlElement snippet in element.GetElementsByTagName("Snippet"))
				_snippets.Add(new SnippetDescriptor(snippet));
		}

		public string Key
		{
			get { return _key; }
		}

		public string Title
		{
			get { return _title; }
		}

		public SnippetDescriptorCollection Snippets
		{
			get { return _snippets; }
		}

		public SnippetDescriptorCollection GetSnippetsByClaimKey(string claimKey)
		{
			SnippetDescriptorCollection found = new SnippetDescriptorCollection();
			foreach (SnippetDescriptor snippet in _snippets)
				if (snippet.Claims.GetByKey(claimKey) != null)
					found.Add(snippet);
			return found;
		}

		/// <summary>
		/// The first snippet carrying the claim whose attribute has the given value, or null.
		/// </summary>
		public SnippetDescriptor GetSnippetByClaimKey(string claimKey, string attributeName, string attributeValue)
		{
			foreach (SnippetDescriptor snippet in GetSnippetsByClaimKey(claimKey))
				if (snippet.Claims.GetByKey(claimKey).GetValue(attributeName, null) == attributeValue)
					return snippet;
			return null;
		}
	}

	public class AppspaceDescriptors
	{
		private ArrayList _regWins = new ArrayList();

		public void Load(string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			_regWins.Clear();
			foreach (XmlElement regWin in document.GetElementsByTagName("RegWin"))
				_regWins.Add(new RegWinDescriptor(regWin));
		}

		public ArrayList RegWins
		{
			get { return _regWins; }
		}

		public RegWinDescriptor GetRegWinByKey(string key)
		{
			foreach (RegWinDescriptor regWin in _regWins)
				if (regWin.Key == key)
					return regWin;
			return null;
		}

		public SnippetDescriptor GetSnippetByKey(string key)
		{
			foreach (RegWinDescriptor regWin in _regWins)
				foreach (SnippetDescriptor snippet in regWin.Snippets)
					if (snippet.Key == key)
						return snippet;
			return null;
		}
	}
}
