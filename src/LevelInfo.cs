/// <summary>
/// A level layout that can be exported in the level text format that GameController.LoadLevel reads.
/// </summary>
public interface LevelInfo
{
	string GetAsString();
}
