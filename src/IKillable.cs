/// <summary>
/// Something that the kill zone can kill.
/// </summary>
public interface IKillable
{
    void Kill();
}
