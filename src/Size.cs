/// <summary>
/// Holds a width and a height as two public float fields.
/// </summary>
public class Size
{
	public float width;
	public float height;
}
