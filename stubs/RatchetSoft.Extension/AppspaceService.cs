// Stand-in for the host SDK's settings service: each plug-in's settings, kept in memory for
// the life of the process, under the plug-in's key and the setting's name.
using System;
using System.Collections;

namespace RatchetSoft.Extension
{
	public class AppspaceService
	{
		private Hashtable _values = new Hashtable();

		public string ConfigGetValue(string key, string name, string defaultValue)
		{
			lock (_values)
			{
				object value = _values[key + "|" + name];
				return value == null ? defaultValue : (string)value;
			}
		}

		public void ConfigSetValue(string key, string name, string value)
		{
			lock (_values)
				_values[key + "|" + name] = value;
		}
	}
}
