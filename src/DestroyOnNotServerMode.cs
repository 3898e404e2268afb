/*
 * On Awake, server mode removes just this component; otherwise the whole GameObject is destroyed.
 */
using UnityEngine;

public class DestroyOnNotServerMode : MonoBehaviour
{

	void Awake ()
	{
		if(ServerSettings.SERVER_MODE)
		{
			Destroy(this);
		}
		else
		{
			Destroy (this.gameObject);
		}
	}

}
