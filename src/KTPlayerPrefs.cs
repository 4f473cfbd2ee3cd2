/*
 * Wraps PlayerPrefs so integers are stored as strings under a key prefixed with the key's hash
 * code, in the form hash$value, and are read back by taking the part after the first $. Strings
 * pass through unchanged under their plain keys.
 */
using UnityEngine;

/// <summary>
/// Doing security on PlayerPrefs to avoid hacking/easy editing in the plist
/// </summary>
public static class KTPlayerPrefs {
	public static void SetInt (string key, int val) {
		PlayerPrefs.SetString(GetKey(key), GetValue(val));
		PlayerPrefs.Save();
	}

	public static int GetInt (string key) {
		return GetActualValue(key);
	}

	public static void SetString (string key, string val) {
		PlayerPrefs.SetString(key, val);
		PlayerPrefs.Save();
	}

	public static string GetString (string key) {
		return PlayerPrefs.GetString(key);
	}

	public static void Reset () {
		// Deletes every stored preference, including keys written directly through PlayerPrefs.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A missing key yields an empty string with no $, and unparsable text leaves toInt at 0, so
	/// both read as 0. Example: storing 5 writes "5$5", since an int's hash code is the int itself.
	/// </summary>
	private static int GetActualValue (string key) {
		string val = PlayerPrefs.GetString(GetKey(key));

		if (val != null) {
			string[] splitString = val.Split(new char[] {'$'});
			
			if (splitString.Length > 1) {
				string actualVal = splitString[1];
				int toInt = 0;
				int.TryParse(actualVal, out toInt);
				
				return toInt;
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}

	private static string GetKey (string key) {
		return key.GetHashCode() + key;
	}

	private static string GetValue (int val) {
		return val.GetHashCode() + "$" + val;
	}
}
