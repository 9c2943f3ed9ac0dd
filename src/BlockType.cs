/// <summary>
/// Values are the level file's cell codes; 111 to 144 are cells holding a tower from the file.
/// </summary>
public enum BlockType
{
    None = 0,
    FirstTower = 111,
    LastTower = 144
}
