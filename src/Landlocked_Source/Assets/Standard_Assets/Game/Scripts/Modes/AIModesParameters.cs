/// <summary>
/// One AI opponent, read from its row of the ai_fever table: bike, upgrades, driving habits, and a random name, avatar and flag.
/// </summary>
public class AIModesParameters
{
	public int id;
	public int carId;
	public string name;
	public string avatar;
	public string flagName;
	public int overall;

	public int speed;
	public int acceleration;
	public int brake;
	public int nitro;
	public int steering;

	public int[] crashStart;
	public int[] crashStop;
	public int turnDelay;

	public AIModesParameters(int aiId)
	{
		InGameTSVManager tsv = InGameTSVManager.instance;

		id = aiId;
		carId = tsv.GetCarIDMultiplayer(aiId);

		speed = tsv.GetUpgradeLevelSpeed(aiId);
		acceleration = tsv.GetUpgradeLevelAcc(aiId);
		brake = tsv.GetUpgradeLevelBrake(aiId);
		nitro = tsv.GetUpgradeLevelNitro(aiId);
		steering = tsv.GetUpgradeLevelSteering(aiId);
		overall = GarageController.GetOverall(carId, speed, acceleration, brake, steering, nitro);

		name = tsv.GetMultiplayerName(tsv.GetRandomNameID(aiId));
		avatar = tsv.GetAvatarFileName(tsv.GetRandomAvatarID(aiId));
		flagName = "Flague_" + tsv.GetFlagId(aiId);

		turnDelay = tsv.GetTurnDelay(aiId);
		if (tsv.CrashAIAvailable(aiId))
		{
			crashStart = tsv.GetCrashMeterStart(aiId);
			crashStop = tsv.GetCrashMeterStop(aiId);
		}
	}
}
