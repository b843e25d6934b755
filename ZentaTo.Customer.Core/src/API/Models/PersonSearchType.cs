namespace API.Models
{
    /// <summary>
    /// Search kind of the store and people list; the values are the buttons' command parameters and
    /// StorePersonSearchModel.TypeTransaction (1 store, 3 card holder, 5 wallet transfer).
    /// </summary>
    public enum PersonSearchType
    {
        AutopayStore = 1,
        TransferStoreEnt = 3,
        TransferLastest = 5
    }
}
