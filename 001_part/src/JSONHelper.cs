/*
 * Splits a JSON-like object or array string into its top-level entries as raw substrings, without
 * converting any value. Both methods strip the outer delimiter pair, then walk the text once. A
 * nested object or array is taken whole by counting matching braces or brackets, and any other
 * value runs to the next comma or the end. Keys and values keep any quotes they had, so a nested
 * value can be passed back in to parse another level.
 */
using UnityEngine;
using System.Collections.Generic;

public class JSONHelper {

	public static Dictionary<string, string> ConvertStringToDict(string source) {
		Dictionary<string, string> hash = new Dictionary<string, string>();
		
		if(source == null) {
			return null;
		}
		
		string str = source.Trim();
		// Drops the enclosing braces, so "{a: 1, b: 2}" becomes "a: 1, b: 2".
		str = str.Substring(1, str.Length - 2);
		
		int i = 0;
		
		int nextIndex;
		while (i < str.Length) {
			
			//key's portion, just a string or int so far :/
			nextIndex = str.IndexOf (':', i);
			int endIndex;
			// The key is everything up to the next colon, trimmed; quotes stay.
			string key = str.Substring(i, nextIndex - i).Trim();
			
			nextIndex++;
			
			while(str[nextIndex] == ' ') {
				nextIndex++;
			}
			
			string val;
			switch(str[nextIndex]) {
				case '{':
					endIndex = nextIndex;
					int curlyDepth = 1;
					// Stops on the brace that closes the opening one, so the value keeps both
					// braces.
					while(curlyDepth > 0) {
						endIndex++;
						switch(str[endIndex]) {
						case '{':
							curlyDepth++;
							break;
						case '}':
							curlyDepth--;
							break;
						}
					}
					
					val = str.Substring(nextIndex, endIndex - nextIndex + 1);
					break;
				case '[':
					endIndex = nextIndex;
					int squareDepth = 1;
					while(squareDepth > 0) {
						endIndex++;
						switch(str[endIndex]) {
						case '[':
							squareDepth++;
							break;
						case ']':
							squareDepth--;
							break;
						}
					}
					
					val = str.Substring(nextIndex, endIndex - nextIndex + 1);
					break;
				default:
					endIndex = str.IndexOf(',', nextIndex);
					if(endIndex == -1) {
						endIndex = str.Length;
					}
					
					val = str.Substring(nextIndex, endIndex - nextIndex);
					break;
			}
			
			hash.Add(key, val);
			
			// Steps past the closing bracket and comma, or past the comma and one space; in "a: 1,
			// b: 2" the comma at 4 gives i = 6, the "b".
			i = endIndex + 2;
		}
		
		return hash;
	}
	
	public static List<string> ConvertStringToList(string source) {
		List<string> arr = new List<string>();

		string str = source.Trim();
		str = str.Substring(1, str.Length - 2);
		
		int i = 0;
		
		int nextIndex;
		while (i < str.Length) {

			//makes sure i is at a non-space value
			nextIndex = i;
			while(str[nextIndex] == ' ') {
				nextIndex++;
			}
			
			int endIndex;
			string val;
			switch(str[nextIndex]) {
			case '{':
				endIndex = nextIndex;
				int curlyDepth = 1;
				while(curlyDepth > 0) {
					endIndex++;
					switch(str[endIndex]) {
					case '{':
						curlyDepth++;
						break;
					case '}':
						curlyDepth--;
						break;
					}
				}
				
				val = str.Substring(nextIndex, endIndex - nextIndex + 1);
				break;
			case '[':
				endIndex = nextIndex;
				int squareDepth = 1;
				while(squareDepth > 0) {
					endIndex++;
					switch(str[endIndex]) {
					case '[':
						squareDepth++;
						break;
					case ']':
						squareDepth--;
						break;
					}
				}
				
				val = str.Substring(nextIndex, endIndex - nextIndex + 1);
				break;
			default:
				endIndex = str.IndexOf(',', nextIndex);
				if(endIndex == -1) {
					endIndex = str.Length;
				}
				
				val = str.Substring(nextIndex, endIndex - nextIndex);
				break;
			}
			
			arr.Add(val);
			
			i = endIndex + 2;
		}
		
		return arr;
	}
}
