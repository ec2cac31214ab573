using UnityEngine;

/// <summary>
/// Keeps the ten medals' progress in GameData.medalProgression. A medal fed a running figure (the
/// data file marks it "Highest") keeps its highest value; the others add up. Reaching the goal
/// completes a medal once. Progress is saved whenever it changes.
/// </summary>
public class MedalsManager
{
	public void UpdateMedal(int aMedal, int aValue)
	{
		if (IsMedalObtained(aMedal))
		{
			return;
		}

		DicEntry tProgress = GameData.medalProgression["Medal" + aMedal];
		int tBefore = tProgress.i;
		if (Data.Shared["Medals"].d["Medal" + aMedal].d["Highest"].b)
		{
			if (aValue > tProgress.i)
			{
				tProgress.i = aValue;
			}
		}
		else
		{
			tProgress.i += aValue;
		}

		if (IsMedalObtained(aMedal))
		{
			MedalComplete(aMedal);
		}

		if (tProgress.i != tBefore)
		{
			UserData.Save();
		}
	}

	public bool IsMedalObtained(int aMedal)
	{
		return GameData.medalProgression["Medal" + aMedal].i >= Data.Shared["Medals"].d["Medal" + aMedal].d["Goal"].i;
	}

	private void MedalComplete(int aMedal)
	{
		Debug.Log("MedalsManager: Medal" + aMedal + " complete");
		Scripts.interfaceScript.UpdateMedalComplete(aMedal);

		if (Data.branding == "QuavaBex") QuavaBex.MedalComplete("Medal" + aMedal);

		if (Data.branding == "SelriVo") SelriVoScript.SendAchievement(aMedal);
	}
}
