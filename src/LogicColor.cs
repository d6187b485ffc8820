/// <summary>
/// Blot and hole colours; LogicColorUtils maps each one to a particle colour and to layers.
/// </summary>
public enum LogicColor
{
	Red,
	Green,
	Blue,
	Yellow,
	Cyan,
	Magenta,
	Black,
	White
}
