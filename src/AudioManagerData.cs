/*
 * Keeps a registry of named sound entries, each given an id from a running counter stored with the
 * asset. The list is re-sorted by name after each addition, so an entry's position can change
 * while its id does not. Callers map between the two with GetIndex and GetFromIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Audio;


[Serializable]
public class AudioData
{
	public int    id;
	public string name;
}


[CreateAssetMenu(menuName = "Fenvovia/AudioManagerData")]
public class AudioManagerData : ScriptableObject 
{
	/// <summary>
	/// Serialized so ids keep counting up across sessions; Remove does not lower it, so a removed
	/// entry's id is not reused.
	/// </summary>
	[SerializeField] private int             _next_id;
	[SerializeField] private List<AudioData> _data;

	/// <summary>
	/// Read-only view over the live list, so callers see later changes but cannot edit it.
	/// </summary>
	public ReadOnlyCollection<AudioData> list  { get { return _data.AsReadOnly(); }}

	void OnEnable()
	{
		hideFlags = HideFlags.None;

		// A null list marks an asset with no entries yet; on a new asset the placeholder entry
		// takes id 0.
		if(_data == null)
		{
			_data = new List<AudioData>();

			Add("__Unset__");
		}
	}

	public List<string> GetNames()
	{
		List<string> list = new List<string>();

		foreach(AudioData data in _data) list.Add(data.name);

		return list;
	}

	public int GetIndex(int id_)
	{
		// Returns -1 when no entry has the id.
		return _data.FindIndex(value => (value.id == id_));
	}

	public AudioData GetFromIndex(int index_)
	{
		// An index outside the list falls back to whatever entry sits at position 0 after sorting.
		return index_ >= 0 && index_ < _data.Count ? _data[index_] : _data[0];
	}

	public AudioData Add(string name_)
	{
		if(string.IsNullOrEmpty(name_))  { return null; }

		// Names are unique, so a repeated name returns the existing entry and uses up no id.
		if(Contains(name_))  { return Get(name_); }

		AudioData data = new AudioData();
		data.id        = _next_id++;
		data.name      = name_;

		_data.Add(data);

		// This sort is what can shift the positions of earlier entries.
		Sort();

		return data;
	}


	public void RemoveAll()
	{
		_data.Clear();
		// Ids restart at 0 with the unset placeholder put back, so stored ids may now point at a
		// different sound.
		_next_id = 0;
		Add("__Unset__");
	}

	public bool Contains(string name_)       { return _data.Find(value => (value.name == name_)) != null; }
	public AudioData Get(string name_)       { return _data.Find(value => (value.name == name_));         }
	public void Sort()                       { _data.Sort((a_, b_) => a_.name.CompareTo(b_.name));        }
	public void Remove(AudioData audio_data) { _data.Remove(audio_data);                                  }
}
