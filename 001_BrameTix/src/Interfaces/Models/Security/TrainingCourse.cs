/*
 * Each training course is its own bit, from 1 to 512, so a set of courses fits in one int. All ten
 * together make 1023.
 */
namespace BrameTix.Interfaces.Models.Security
{
    public enum TrainingCourse
    {
        AddMember = 1 << 0,
        EditMember = 1 << 1,
        AddMembership = 1 << 2,
        Journal = 1 << 3,
        Home = 1 << 4,
        Till = 1 << 5,
        Accounting = 1 << 6,
        UnexplainedPayments = 1 << 7,
        Bookings = 1 << 8,
        Users = 1 << 9
    }
}
