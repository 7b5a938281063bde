/*
 * As a ScriptableObject it is saved as a Unity asset, and its public lists are the data Unity
 * serializes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Excelから取り込んだ表データ。全シートのセルを行優先で一列に並べて持つ。
/// </summary>
public class ExcelDataEntity : ScriptableObject
{
	public List<string> sheetNames = new List<string>();
	public List<int> startIndexes = new List<int>();
	public List<int> cellMaxes = new List<int>();
	public List<int> rowMaxes = new List<int>();
	public List<string> cellDatas = new List<string>();
	public List<int> cellColors = new List<int>();
}
