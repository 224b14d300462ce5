/// <summary>
/// Delegate types for callbacks taking nothing, an int or a float.
/// </summary>
public class Actions {
	public delegate void VoidVoid();
	public delegate void VoidInt(int value);
	public delegate void VoidFloat(float value);
}
