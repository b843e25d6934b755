/*
 * Gives the core a HeaderModel from its single member, PositionHeader.
 */
using ZentaTo.Customer.Core.Model.Navigation;

namespace ZentaTo.Customer.Core.Services
{
    public interface IHeaderServices
    {
        HeaderModel PositionHeader();
    }
}
