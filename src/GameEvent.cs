/// <summary>
/// Plain pair of unsigned 64-bit from and to values.
/// </summary>
public class GameEvent {
	public ulong from;
	public ulong to;
}
