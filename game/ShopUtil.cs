/*
 * Shop price helpers: the sell price at a merchant with a guild style bonus (the bonus is a
 * percentage added to the item's sell price, rounded down, times the count).
 */
public static class ShopUtil
{
    public static int CalcUsingStyleSellPrice(int styleEffect, int sellPrice, int count)
    {
        long unit = (long)sellPrice * (100 + styleEffect) / 100;
        return (int)(unit * count);
    }
}
