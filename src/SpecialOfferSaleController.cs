using UnityEngine;

/// <summary>
/// Deprecated
/// </summary>
public class SpecialOfferSaleController : MonoBehaviour
{
    /// <summary>
    /// Показывать или нет предложение
    /// </summary>
    public bool isShowOffer;
}
