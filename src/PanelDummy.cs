/*
 * Panel that adds no behavior beyond the base Panel class.
 */
using UnityEngine;

public class PanelDummy : Panel
{
	public void Start () 
	{
		
	}
}
