/*
 * Holds the result code and getpost string that server results share, and formats both as labelled
 * lines for logging.
 */
using UnityEngine;

namespace AlviZa.LibWWW
{
	public class BaseResult
	{
		public int result_code;
		public string getpost;

		public override string ToString ()
		{
			string returnvalue = "";
			returnvalue += "result_code : " + result_code + "\n";
			returnvalue += "getpost: " + getpost + "\n";
			return returnvalue;
		}

		public virtual string toString ()
		{
			return ToString ();
		}
	}
}
