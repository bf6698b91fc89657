namespace BrameTix.Api.Services
{
    /// <summary>
    /// Wraps a value-type reply so that it travels as a JSON object.
    /// </summary>
    public class ValueTypeResult<T>
    {
        public T Result { get; set; }
    }
}
