namespace ZentaTo.Shared.Vm
{
    /// <summary>
    /// One item of an error payload: its code and message.
    /// </summary>
    public class Error
    {
        public int Code { get; set; }

        public string Message { get; set; }
    }
}
