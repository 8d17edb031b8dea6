/*
 * Reads and writes saved values through Unity's PlayerPrefs. A bool is stored as an int, 1 for
 * true and 0 for false, and any nonzero value reads back as true; Save writes pending changes to
 * disk.
 */
using UnityEngine;

namespace Velsavel
{
	/// <summary>
	/// Saved values, kept in PlayerPrefs; Save writes them out.
	/// </summary>
	public static class Storage
	{
		public static int GetInt( string key, int value = 0 )
		{
			return PlayerPrefs.GetInt( key, value );
		}

		public static void SetInt( string key, int value )
		{
			PlayerPrefs.SetInt( key, value );
		}

		public static bool GetBool( string key, bool value = false )
		{
			return PlayerPrefs.GetInt( key, value ? 1 : 0 ) != 0;
		}

		public static void SetBool( string key, bool value )
		{
			PlayerPrefs.SetInt( key, value ? 1 : 0 );
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
