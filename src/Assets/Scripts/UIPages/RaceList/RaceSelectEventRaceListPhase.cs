/*
 * Race list phase for event races; once the shared list startup finishes, it opens the web race
 * info page if the player has not entered the event.
 */
using System.Collections;
using UnityEngine;
using Cymemex.Server.Response;


public class RaceSelectEventRaceListPhase : RaceSelectRaceListBasePhase
{
	public	const	string	PHASE_NAME = "RaceSelectEventRaceListPhase";

	#region accessor
	public override MstRace.RACE_TYPE raceType {
		get { return MstRace.RACE_TYPE.EVENT; }
	}

	public override string raceListCtrlPath {
		get { return "Prefabs/Home/Ctrl/RaceListEventCtrl"; }
	}
	#endregion

	public override IEnumerator startPhase ()
	{
		yield return StartCoroutine(base.startPhase());
		if (!isEventEntry)
		{
			openWebRaceInfo();
		}
	}
}
