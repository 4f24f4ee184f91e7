/// <summary>
/// One shared sound volume, starting at full (1).
/// </summary>
public static class SettingSoundMusic
{
	public static float volumSound = 1f;
}
