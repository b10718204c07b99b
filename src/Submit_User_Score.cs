/*
 * Callback for a score submission: on success it removes the waiting object and resumes the
 * challenge button flow.
 */
using UnityEngine;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.timer;
using com.shephertz.app42.paas.sdk.csharp.game;

public class Submit_User_Score : App42CallBack 
{
	public Chalenge_Button c_mode;
	public GameObject _destroy;

	public void OnSuccess(object response)
	{
		Game game = (Game) response;
		// Nothing happens unless a challenge button was assigned before the request.
		if (c_mode != null) {
			UnityEngine.Object.Destroy (_destroy);
			Menu.ADS_mode = false;
			c_mode.Continue ();
		}
	}

	public void OnException(Exception e)
	{
		App42Log.Console("Exception : "+e);
	}

}
