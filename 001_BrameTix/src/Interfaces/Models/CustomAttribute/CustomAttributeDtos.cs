namespace BrameTix.Interfaces.Models.CustomAttribute
{
    public class CustomAttribute
    {
    }

    public class CustomAttributeValue
    {
    }
}
