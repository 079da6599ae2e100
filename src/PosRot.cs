/// <summary>
/// A jigsaw piece's cell and its number of quarter turns. A value type, so a copy is independent.
/// </summary>
public struct PosRot {
	public int x;
	public int y;
	public int rot;
	
	public static bool operator ==(PosRot a, PosRot b) {
		return a.x == b.x && a.y == b.y && a.rot == b.rot;
	}
	
	public static bool operator !=(PosRot a, PosRot b) {
		return !(a == b);
	}
	
	public override bool Equals(object o) {
		return o is PosRot && this == (PosRot)o;
	}
	
	public override int GetHashCode() {
		return (x * 31 + y) * 4 + rot;
	}
}
