// Stand-in for the host SDK's requestor parameters: one input or output of an alert, tied to
// a window field (snippet) when there is one.
using System;
using System.Collections;
using System.Drawing;

namespace RatchetSoft.Extension
{
	public abstract class RequestorParameter
	{
		private string _key;
		private SnippetDescriptor _snippet;
		private string _caption;
		private bool _required;
		private object _value;
		private Color _color = Color.Empty;

		protected RequestorParameter(string key, SnippetDescriptor snippet, string caption, bool required, object value)
		{
			_key = key;
			_snippet = snippet;
			_caption = caption;
			_required = required;
			_value = value;
		}

		public string Key
		{
			get { return _key; }
		}

		public SnippetDescriptor Snippet
		{
			get { return _snippet; }
		}

		public string Caption
		{
			get { return _caption; }
		}

		public bool Required
		{
			get { return _required; }
		}

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// Takes the value from the text of the window field.
		/// </summary>
		public virtual void ReadSnippet()
		{
			if (_snippet != null)
				_value = _snippet.Value;
		}

		public bool HasValue
		{
			get { return _value != null && _value.ToString().Length > 0; }
		}
	}

	public class RequestorParameterString : RequestorParameter
	{
		public RequestorParameterString(string key, SnippetDescriptor snippet, string caption, bool required)
			: base(key, snippet, caption, required, null)
		{
		}

		public RequestorParameterString(string key, SnippetDescriptor snippet, string caption, bool required, string value)
			: base(key, snippet, caption, required, value)
		{
		}
	}

	public class RequestorParameterPhone : RequestorParameter
	{
		public RequestorParameterPhone(string key, SnippetDescriptor snippet, string caption, bool required)
			: base(key, snippet, caption, required, null)
		{
		}
	}

	public class RequestorParameterBool : RequestorParameter
	{
		public RequestorParameterBool(string key, SnippetDescriptor snippet, string caption, bool required, bool value)
			: base(key, snippet, caption, required, value)
		{
		}

		public override void ReadSnippet()
		{
			if (Snippet != null)
				Value = Snippet.Value == bool.TrueString;
		}
	}

	public class RequestorParameterEnum : RequestorParameter
	{
		private Type _enumType;

		public RequestorParameterEnum(Type enumType, string key, SnippetDescriptor snippet, string caption, bool required)
			: base(key, snippet, caption, required, null)
		{
			_enumType = enumType;
		}

		public RequestorParameterEnum(Type enumType, string key, SnippetDescriptor snippet, string caption, bool required, object value)
			: base(key, snippet, caption, required, value)
		{
			_enumType = enumType;
		}

		public Type EnumType
		{
			get { return _enumType; }
		}

		/// <summary>
		/// A field text that names no member of the enum leaves no value.
		/// </summary>
		public override void ReadSnippet()
		{
			if (Snippet == null)
				return;
			string text = Snippet.Value == null ? "" : Snippet.Value.Trim();
			Value = Array.IndexOf(Enum.GetNames(_enumType), text) >= 0 ? Enum.Parse(_enumType, text) : null;
		}
	}

	public class RequestorParameterCollection : CollectionBase
	{
		public void Add(RequestorParameter parameter)
		{
			List.Add(parameter);
		}

		public RequestorParameter this[int index]
		{
			get { return (RequestorParameter)List[index]; }
		}

		public RequestorParameter GetByKey(string key)
		{
			foreach (RequestorParameter parameter in List)
				if (parameter.Key == key)
					return parameter;
			return null;
		}
	}
}
