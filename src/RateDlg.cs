/*
 * Confirm dialog that opens the configured vote URL on confirm, but only when voting is turned on.
 */
using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Interfaces;

public class RateDlg : ConfirmDlg 
{
	public RateDlg()
	{}
	
	protected override void OnConfirm ()
	{
		if(RiseSdkConf.voteOn)
		{
			Application.OpenURL(RiseSdkConf.voteUrl);
		}
	}
}
