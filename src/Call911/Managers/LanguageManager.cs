using System.Collections.Generic;
using UnityEngine;

using Call911.General;
using Call911.Managers;

namespace Call911.Managers{
	public class LanguageManager : Singleton<LanguageManager> {
		/*
		 * Different language values as key => value
		 */
		private Dictionary<string, string> languages = new Dictionary<string, string>();

		// Use this for initialization
		protected override void InitializeSingleton ()
		{
			 
		}

		public string getLang(string key){
			// The indexer throws KeyNotFoundException for a missing key, and the table here is
			// never filled.
			return languages[key];
		}
		 
	}

}
