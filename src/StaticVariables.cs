/// <summary>
/// The level being played, counted from 1.
/// </summary>
public class StaticVariables {

	public static int MaxLevels = 1;
}
