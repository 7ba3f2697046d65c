/*
 * Reads a revision number from a text file in the project's Temp folder, stripping spaces and line
 * breaks first; -1 until a read succeeds.
 */
using UnityEngine;
using System.IO;

namespace TALVORA.Common.SVNRevision
{
	public class ClientRevision
	{
		static int no = -1;
		public static int No
		{
			get
			{
				{
					string path = Application.dataPath.Replace("/Assets", "/Temp/svninfo.txt");
					if(File.Exists(path) == true)
					{
						//空白、空行を全部削除する
						string num = File.ReadAllText(path).Replace("\n",string.Empty).Replace("\r\n",string.Empty).Replace(" ",string.Empty);
						// The file is read again on every get; TryParse stores 0 when the text is
						// not a number.
						int.TryParse(num,out no);
					}
				}

				return no;
			}
		}
	}
}
