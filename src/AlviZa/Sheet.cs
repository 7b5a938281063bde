/*
 * Reads cells from a spreadsheet asset, loaded either from an AssetBundle or from Resources under
 * "ExcelPrefabs/". Each sheet's cells are stored in one flat array, located through its start
 * index and its column count (cellMaxes). Cells are addressed by a 1-based column (cell) and row.
 * The typed getters parse the text that GetString returns and give -1 when it is missing. A
 * missing or unknown sheet name means sheet 0.
 */
using UnityEngine;

namespace AlviZa
{
	public class Sheet
	{
		private static readonly string LOAD_PATH = "ExcelPrefabs/";

		public static readonly int COLOE_BLACK = 8;

		public static readonly int COLOR_WHITE = 9;

		public static readonly int COLOR_RED = 10;

		public static readonly int COLOR_BLUE = 12;

		public static readonly int COLOR_YELLOW = 13;

		public static readonly int COLOR_BROWN = 16;

		public static readonly int COLOR_GREEN = 17;

		public static readonly int COLOR_PURPLE = 20;

		public static readonly int COLOR_ORANGE = 53;

		public static readonly int COLOR_DEFAULT = 64;

		private ExcelDataEntity excelData;

		public bool LoadAsset (string excelPath, AssetBundle _assetbundle = null)
		{
			if(_assetbundle != null){
				// The explicit cast throws if the loaded object is not an ExcelDataEntity; a null
				// result is reported through the return value.
				excelData = (ExcelDataEntity)_assetbundle.Load (excelPath);
				
				
			} else {
				excelData = (ExcelDataEntity)Resources.Load (LOAD_PATH + excelPath);
			}
			if(excelData == null)
			{
				Debug.Log("Error not prefab name:" + LOAD_PATH + excelPath);
				return false;
			}
			return true;
		}
		

		public bool SetLoadAsset (ExcelDataEntity iexcelData)
		{
			// A null argument keeps any data loaded earlier and returns false.
			if (iexcelData != null) {
				excelData = iexcelData;
			}
			
			if(iexcelData == null)
			{
				Debug.Log("Error not prefab :");
				return false;
			}
			return true;
		}

		public string GetString (int cell, int row, string sheetName = null)
		{
			if(excelData != null)
            {
                int sheetNo = GetSheetNo(sheetName);

                // Row-major index: with start 100 and 5 columns, cell 2 of row 3 gives 100 + 2*5 +
                // 1 = 111.
                int index = excelData.startIndexes[sheetNo] + (row - 1) * excelData.cellMaxes[sheetNo] + cell - 1;

				// The && stops before cellDatas is indexed when either upper bound is exceeded.
				if(cell <= excelData.cellMaxes[sheetNo] && row <= excelData.rowMaxes[sheetNo]
				   && excelData.cellDatas [index] != null)
				{
					
					return excelData.cellDatas [index];
				}
				else
				{

					// The first branch means the slot is null, the second means the row is too
					// large, and the third means the column is too large; if both are too large,
					// nothing is logged.
					if(cell <= excelData.cellMaxes[sheetNo] && row <= excelData.rowMaxes[sheetNo])
					{
						Debug.Log("Error cell is missing ... CellData = null");
					}
					else if(cell <= excelData.cellMaxes[sheetNo])
					{
						Debug.Log("Error cell is missing ... cell <= cellMaxes");
					}
					else if(row <= excelData.rowMaxes[sheetNo])
					{
						Debug.Log("Error cell is missing ... row <= rowMaxes");
					}

				}
			}
			return null;
		}

		public int GetInteger (int cell, int row, string sheetName = null)
		{
			
			string str = GetString(cell, row, sheetName);
			
			if(str != null)
			{
				
				// int.Parse throws on non-numeric text, and a stored -1 cannot be told apart from
				// the missing-cell result below.
				return int.Parse(str);
			}
			else
			{
				Debug.Log("Error cell is missing");
				
				return -1;
			}
		}

		public long GetLong (int cell, int row, string sheetName = null)
		{
			
			string str = GetString(cell, row, sheetName);
			
			if(str != null)
			{
				
				return long.Parse(str);
			}
			else
			{
				Debug.Log("Error cell is missing");
				
				return -1;
			}
		}

		public float GetFloat (int cell, int row, string sheetName = null)
		{
			
			string str = GetString(cell, row, sheetName);

			if(str != null)
			{

				return float.Parse(str);
			}
			else
			{
				Debug.Log("Error cell is missing");
				
				return -1;
			}
		}

		public int GetBgColor (int cell, int row, string sheetName = null)
		{
			if(excelData != null)
			{
				int sheetNo = GetSheetNo(sheetName);
				
				int index = excelData.startIndexes[sheetNo] + (row - 1) * excelData.cellMaxes[sheetNo] + cell - 1;
				
				if(cell <= excelData.cellMaxes[sheetNo] && row <= excelData.rowMaxes[sheetNo])
				{
					
					// Unlike GetString, there is no null check here, because cellColors holds
					// ints.
					return excelData.cellColors [index];
				}
				else
				{
					Debug.Log("Error cell is missing");
				}
			}
			return -1;
		}

		public int GetCellMax(string sheetName = null)
		{
			
			if(excelData != null)
			{
				int sheetNo = GetSheetNo(sheetName);
				
				return excelData.cellMaxes[sheetNo];

			}
			// Returns 0 when nothing is loaded, and GetRowMax does the same.
			return 0;
		}

		public int GetRowMax(string sheetName = null)
		{
			if(excelData != null)
			{
				int sheetNo = GetSheetNo(sheetName);
				return excelData.rowMaxes[sheetNo];

			}
			return 0;
		}

		private static void 

		dlog(string msg)
		{
			Debug.Log("Sheet: " + msg);
		}
		
		public int GetSheetNo(string sheetName = null)
		{
			int sheetNo = 0;


			if(excelData != null && sheetName != null)
			{
				// The first matching name wins; a null or unmatched name leaves sheetNo at 0.
				for (int i = 0; i < excelData.sheetNames.Count; ++i) {
					if(sheetName == excelData.sheetNames[i])
					{
						sheetNo = i;
						break;
					}
				}
			}
			
			
			return sheetNo;
		}

		

		private static
		void
		  _DLog (string msg)
		{
			Debug.Log ("Sheet: " + msg);
		}

	}
}
