/*
 * Returns every message unchanged: Init ignores both arguments, and GetString gives back its
 * input.
 */
namespace BrileMex
{
	class Catalog 
	{ 
		public static void Init (string package, string localeDir) { } 
		
		public static string GetString(string words) 
		{ 
			return words; 
		} 
	}
}
