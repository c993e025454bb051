/// <summary>
/// Ids fixed by the order of the settings' block list.
/// </summary>
public enum BlockType
{
    Air,
    STONE
}
