/// <summary>
/// Declares one parameterless action for each mouse button: left, middle and right click.
/// </summary>
public interface ICoFToolItem
{
    void LeftClick();
    void MiddleClick();
    void RightClick();
}
