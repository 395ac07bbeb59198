/*
 * Definition row that pairs a BuyCount integer with a Price integer.
 */
using Mmo;

public class ShopPriceDef : BasedDef
{
    public int BuyCount { get; set; }

    public int Price { get; set; }
}
