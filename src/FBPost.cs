/// <summary>
/// Declares no members.
/// </summary>
public class FBPost
{
}
