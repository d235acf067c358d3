/*
 * Info options tab whose Activate and Deactivate hooks do nothing.
 */
using UnityEngine;

public class BelviriaGameOptionSubInfo : MonoBehaviour
{
	public void Activate ()
	{
		
	}

	public void Deactivate ()
	{
		
	}
}
