namespace ZentaTo.Customer.Droid.CustomControls
{
    /// <summary>
    /// Wraps one value so that, serialized, it reaches the page's setAppData as a JSON object
    /// literal rather than a bare string.
    /// </summary>
    public class d<T>
    {
        public d(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
