/*
 * Stores a grid of audio clips: named columns, each holding one row of clips per level. AddColumn
 * sizes each new column to the level count and SetLevels resizes all existing columns, so a row
 * index means the same level in each column.
 */
using System.Collections.Generic;

using UnityEngine;


[System.Serializable]
public class AudioThemeRowData
{
	public List<AudioClip> clips;
}


[System.Serializable]
public class AudioThemeColumnData
{
	public string name;
	public List<AudioThemeRowData> rows;


	public AudioThemeRowData AddRow()
	{
		AudioThemeRowData row = new AudioThemeRowData();
		row.clips = new List<AudioClip>();

		rows.Add(row);

		return row;
	}

	/// <summary>
	/// Grows by appending empty rows or trims from the end, so kept rows hold their index; e.g. 3
	/// rows with size 5 adds 2, and with size 1 removes rows 1 and 2.
	/// </summary>
	public void AdjustRowSize(int size_)
	{
		int count = rows.Count;

		if(count < size_)
		{
			for(int i = count; i < size_; ++i)
			{
				AddRow();
			}
		}
		else if(count > size_)
		{
			rows.RemoveRange(size_, count - size_);
		}
	}
}


[CreateAssetMenu(menuName = "Fenvovia/AudioThemeData")]
public class AudioThemeData : ScriptableObject
{
	[SerializeField] private int						   _levels;
	[SerializeField] private List<AudioThemeColumnData> _columns;


	public int levels      { get { return _levels;       } }
	public int columnCount { get { return _columns.Count; } }


	void OnEnable()
	{
		// A null column list marks a new asset, which starts with one level and no columns.
		if(_columns == null)
		{
			_levels  = 1;
			_columns = new List<AudioThemeColumnData>();
		}
	}


	public AudioThemeColumnData AddColumn()
	{
		AudioThemeColumnData column = new AudioThemeColumnData();
		column.name                 = "New Column";
		column.rows                 = new List<AudioThemeRowData>();

		column.AdjustRowSize(_levels);

		_columns.Add(column);

		return column;
	}


	public int RemoveColumn(int index_)
	{
		// An out-of-range index is ignored, and the remaining column count is returned either way.
		if(index_ >= 0 && index_ < _columns.Count)
		{
			_columns.RemoveAt(index_);
		}

		return _columns.Count;
	}


	public AudioThemeColumnData GetColumn (int index_) { return index_ >= 0 && index_ < _columns.Count ? _columns[index_] : null; }

	public void SetLevels(int levels_)
	{
		// Zero, negative or unchanged counts are ignored, so this call never cuts a column to zero
		// rows.
		if(levels_ > 0 && _levels != levels_)
		{
			_levels = levels_;

			foreach(AudioThemeColumnData column in _columns)
			{
				column.AdjustRowSize(_levels);
			}
		}
	}
}
