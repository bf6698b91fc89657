namespace BrameTix.Interfaces.Models.Member
{
    public class Schedule
    {
    }
}
