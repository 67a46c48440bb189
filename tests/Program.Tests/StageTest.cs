using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class StageTest
{
	static cGameMgr Mgr => cGameMgr.Instance;

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
		Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);

	// the opening's stage, op_rail: 20 pieces of rail00, each bending 4.5 degrees at each of its joints after the first
	[Fact]
	public void TheOpeningStagesRailsAreLaidPieceAfterPieceAndBentAtTheirJointsAsTheStageDataSays()
	{
		var player = Game.Boot();
		Assert.True(player.RunUntil(() => Mgr.CreatedOPTrainCnt == 10, 900));
		var rails = Mgr.mRailMgr.RailList;
		var rows = Mgr.mStageTblMgr.RailList;
		Assert.Equal(rows.Length, rails.Count);

		for (int i = 0; i < rails.Count; i++)
		{
			var rail = rails[i];
			Assert.Equal(Prefabs.RailJoints, rail.JointList.Length);
			Assert.Equal(Prefabs.RailLines, rail.RailCnt);
			Assert.Equal(rows[i].dir, rail.JointDir);
			// each joint sits a (LengthPer-scaled) segment on from the one before and turns by JointDir from it
			for (int j = 1; j < rail.JointList.Length; j++)
			{
				Transform a = rail.JointList[j - 1], b = rail.JointList[j];
				Assert.Equal(Prefabs.SegmentLength * rows[i].per, Vector3.Distance(a.position, b.position), 3);
				Near(a.position + a.rotation * new Vector3(0f, 0f, Prefabs.SegmentLength * rows[i].per), b.position);
				Assert.Equal(rows[i].dir.y, (Quaternion.Inverse(a.rotation) * b.rotation).eulerAngles.y, 2);
			}
			// a piece starts where the one it follows ends, facing the same way
			if (rows[i].prev_rail >= 0)
			{
				var prev = rails[rows[i].prev_rail].LastTrans;
				Near(prev.position, rail.transform.position);
				Assert.True(Vector3.Angle(prev.forward, rail.transform.forward) < 0.01f);
			}
		}

		// 20 pieces of 4 bends of 4.5 degrees close the ring: the last piece ends at the first one's start, and each of
		// its lines runs on into the same line of the first piece
		var last = rails[rails.Count - 1];
		Near(rails[0].transform.position, last.LastTrans.position, 0.05f);
		for (int line = 0; line < Prefabs.RailLines; line++)
			Assert.Same(rails[0].GetRailLine(line, 0), last.GetRailLine(line, Prefabs.RailJoints - 2).Next[0]);
	}

	// SetTexInfo is one of the stage table's optional headers: a table without it loads as one with none
	[Fact]
	public void AStageTableWithoutItsOptionalSetTexInfoHeaderStillLoads()
	{
		var player = Game.Boot(folder =>
		{
			string path = Path.Combine(folder, "Demo_GameData", "op_rail", "stagedata.txt");
			File.WriteAllLines(path, File.ReadAllLines(path).Where(l => !l.StartsWith("SetTexInfo")).ToArray());
		});
		Assert.True(player.RunUntil(() => Mgr.CreatedOPTrainCnt == 10, 900));
	}
}
