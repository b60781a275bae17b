/// <summary>
/// Payment channels; as integers, WeCaht is 0 and Alipay is 1.
/// </summary>
public enum PaymentMethod
{
    WeCaht,
    Alipay,
}
