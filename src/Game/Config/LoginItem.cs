/*
 * Plain pair of an item id and its quantity.
 */
namespace Game.Config
{
    public struct LoginItem
    {
        public int ItemId;
        public int ItemQuantity;
    }
}
