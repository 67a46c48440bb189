/*
 * Runs the listed EventCheckers in three separate passes: scripted events, CPU mode changes and
 * weather. Each checker is called only while its GameObject is active in the hierarchy. Every pass
 * needs the player train, and the CPU pass also needs the CPU train.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventCheckerMgr : MonoBehaviour
{
	public TrainOrg PlayerTrain = null;
	public TrainOrg CPUTrain = null;
	
	public Vector3 player_pos;
	public Vector3 old_player_pos;
	
	public List<EventChecker> mEventCheckerList = new List<EventChecker>();
	
	public void EventChkUpdate(float t)
	{
		if(PlayerTrain == null)
		{
			return;
		}
		
		// The previous frame's player top is kept before the new one is read.
		old_player_pos = player_pos;
		player_pos = PlayerTrain.GetTop();
		
		for(int i = 0;i < mEventCheckerList.Count;i++)
		{
			if(mEventCheckerList[i].gameObject.activeInHierarchy == true)
			{
				mEventCheckerList[i].Chk(t);
			}
		}
	}
	
	public void CPUChkUpdate(float t)
	{
		if(PlayerTrain == null || CPUTrain == null)
		{
			return;
		}
		
		for(int i = 0;i < mEventCheckerList.Count;i++)
		{
			if(mEventCheckerList[i].gameObject.activeInHierarchy == true)
			{
				mEventCheckerList[i].CPUChk(t);
			}
		}
	}
	
	public void RainChkUpdate(float t)
	{
		if(PlayerTrain == null)
		{
			return;
		}
		
		for(int i = 0;i < mEventCheckerList.Count;i++)
		{
			if(mEventCheckerList[i].gameObject.activeInHierarchy == true)
			{
				mEventCheckerList[i].RainChk(t);
			}
		}
	}
}
