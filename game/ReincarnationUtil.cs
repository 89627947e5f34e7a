/// <summary>
/// 転生 メソッド
/// </summary>
public sealed class ReincarnationUtil : ReincarnationUtilBase {
}
