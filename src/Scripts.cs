/// <summary>
/// The objects the game's scripts reach one another through; each registers itself here.
/// </summary>
public static class Scripts
{
	public static AudioManager audioManager;
	public static InputManager inputManager;
	public static MedalsManager medalsManager;
	public static LevelScript levelScript;
	public static CameraScript cameraScript;
	public static InterfaceScript interfaceScript;
	public static PlayerScript playerScript;
	public static WaveManager waveManager;
	public static CrateManager crateManager;
	public static PickUpManager pickUpManager;
	public static ArenaBloodManager arenaBloodManager;
	public static ArenaGateManager arenaGateManager;
}
