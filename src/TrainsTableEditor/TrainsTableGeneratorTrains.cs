/*
 * Serializable level data. TrainsTableInfo pairs a letter set with its words. TrainsTableroSet
 * holds the levels, and GetInfo returns the first level whose letters match exactly, or null when
 * none does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace TrainsTableEditor{
	[System.Serializable]
	public class TrainsTableInfo{
		public string letters;
		public List<string> words;
		
		public TrainsTableInfo(){}
		
		public TrainsTableInfo(string letters, List<string> words){
			this.letters = letters;
			this.words = words;
		}
	}
	[System.Serializable]
	public class TrainsTableroSet{
		public List<TrainsTableInfo> tableros;
		
		public TrainsTableroSet(){
			tableros = new List<TrainsTableInfo>();
		}
		
		public TrainsTableInfo GetInfo(string letters){
			foreach (TrainsTableInfo t in tableros)
				if (t.letters == letters)
					return t;
			return null;
		}
		
	}
}
