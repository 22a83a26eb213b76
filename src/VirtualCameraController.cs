/*
 * Keeps a name-indexed registry of the scene's virtual cameras and leaves at most one of them
 * active. Setup rebuilds the registry in ascending priority order behind a reserved "*" entry at
 * index 0. SetVTActive deactivates the current camera before activating the requested one. The
 * name and index lookups rebuild the registry on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Cinemachine;

public class VirtualCameraController : MonoBehaviour {
	
	private Dictionary<string,CinemachineVirtualCamera> _allVTs = new Dictionary<string,CinemachineVirtualCamera>();
	private static VirtualCameraController _instance;
	private CinemachineVirtualCamera _curActiveVT;
	private string _playerVT;

	void Start()
	{
		Setup();
		_curActiveVT = null;
	}

	void Setup()
	{
		_allVTs.Clear();
		// FindObjectsOfTypeAll also returns inactive objects and assets. The scene-name filter
		// keeps only cameras that belong to a scene.
		List<CinemachineVirtualCamera> all = (from o in Resources.FindObjectsOfTypeAll ( typeof(CinemachineVirtualCamera) ).OfType<CinemachineVirtualCamera>()
			where o.gameObject.scene.name != null
			orderby o.Priority ascending
			select o).ToList();

		_allVTs.Add("*", null);
		foreach(CinemachineVirtualCamera vt in all)
		{
			if(_allVTs.ContainsKey(vt.name))
			{
				Debug.LogError("Cannot have 2 Virtual Cameras with same name: "+vt.name);
			}
			else
			{
				_allVTs.Add(vt.name,vt);
			}
		}
		// Index 1 is the first camera added after the "*" placeholder, which is the
		// lowest-priority camera. If no camera exists, ElementAt(1) throws.
		_playerVT = _allVTs.ElementAt(1).Key;
	}

	public static VirtualCameraController Instance
	{
		get
		{
			if(_instance == null )
			{
				_instance = FindObjectOfType<VirtualCameraController>();
			}
			if(_instance == null)
			{
				GameObject g = new GameObject("VIRTUAL CAMERA CONTROLLER",typeof(VirtualCameraController));  
				_instance = g.GetComponent<VirtualCameraController>();  
			}
			return _instance;
		}
	}

    public bool SetVTActive()
    {
        return SetVTActive(_playerVT);
    }
    public bool SetVTActive(string vtname)
	{
		// Both "*" and unknown names return false and leave the current camera untouched.
		if(vtname.Equals ("*") || !_allVTs.ContainsKey(vtname))
		{
            return false;
        }

        string previousActive = "";
		if(_curActiveVT!= null)
		{
			previousActive = _curActiveVT.name;
			_curActiveVT.gameObject.SetActive(false);
		}
		_curActiveVT = _allVTs[vtname];
		_curActiveVT.gameObject.SetActive(true);
        string curName = _curActiveVT.name;
        // Selecting the camera that is already current still toggles it off and on, but returns
        // false, so the cutscene action skips its wait.
        if (previousActive.Equals(curName))
        {
            return false;
        }
		return true;
	}

	public string[] GetAllVTsNames()
	{
		Setup ();
		List<string> ret = new List<string> ();
		for (int i = 0; i < _allVTs.Count; i++) {
			ret.Add (_allVTs.ElementAt (i).Key);
		}
		return ret.ToArray ();
	}

	public int GetVTIndex(string vtname)
	{
		Setup ();
		for (int i = 0; i < _allVTs.Keys.Count; i++) {
			if (_allVTs.ElementAt (i).Key.Equals (vtname)) {
				return i;
			}
		}
		// Unknown names fall back to index 0, the "*" placeholder.
		return 0;
	}
    public string GetVTName(int i)
    {
        Setup();
        return _allVTs.ElementAt(i).Key;
    }
}
