/*
 * Three outcomes numbered from 1, so a default zero matches no member.
 */
namespace ZentaTo.Customer.Core.Business
{
    public enum ErrorMessage
    {
        Abort = 1,
        Incomplete = 2,
        Error = 3,
    }
}
