namespace Server.Interfaces
{
    public interface IRobotAPI
    {
    }
}
