/// <summary>
/// One shared flag, false until some code sets it.
/// </summary>
public static class TutorialUpgrade
{
	public static bool isTutorial;
}
