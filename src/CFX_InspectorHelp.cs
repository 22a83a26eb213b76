/*
 * Holds inspector help fields and a lock flag; the Unlock editing context menu item clears Locked.
 */
using UnityEngine;

public class CFX_InspectorHelp : MonoBehaviour
{
	public bool Locked;
	public string Title;
	public string HelpText;
	public int MsgType;
	
	#region Methods
	
	[ContextMenu("Unlock editing")]
	void Unlock()
	{
		Locked = false;
	}
	
	#endregion
}
