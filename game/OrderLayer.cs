/*
 * Sorting orders of the layers of the gacha drawing, back to front.
 */
public static class OrderLayer
{
    public const int BackgroundMap = 0;
    public const int CloudEffect = 10;
    public const int Canvas = 20;
    public const int FlashEffect = 30;
}
