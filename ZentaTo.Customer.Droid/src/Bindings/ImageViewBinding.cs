namespace ZentaTo.Customer.Droid.Bindings
{
    /// <summary>
    /// Binding target names used on image views.
    /// </summary>
    public static class ImageViewBinding
    {
        public const string Click = "Click";
    }
}
