/// <summary>
/// A panel opened by the block it belongs to; Toggle returns the names of the panels to toggle with it.
/// </summary>
public interface IVoxelPlayerUI
{
    string BlockName();
    string[] Toggle(bool enable);
}
